// Stand-in for Unity's scene manager (UnityEngine.SceneManagement). No scene files exist here: the
// host registers a builder for each scene name, and loading a scene runs that builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static (string name, AsyncOperation operation)? pending;

        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>
        /// Asked for during a frame, the scene is loaded at the end of that frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pending = (sceneName, operation);
            if (!Engine.inFrame) LoadPending();
            return operation;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var (name, operation) = pending.Value;
            pending = null;
            Engine.Load(builders[name]);
            operation.isDone = true;
        }
    }
}
