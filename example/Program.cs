using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It loads the first scene (Logo, or the one named), then runs
/// the commands of standard input, one a line, and prints what the screen shows after each:
/// "wait S" runs S seconds of frames, "tap [X Y]" touches the screen (default: its middle), and
/// "click OBJECT METHOD [ARG]" is a UI button.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Logo");
        Console.WriteLine(Scenes.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                if (words[0] == "wait") Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                else if (words[0] == "tap")
                {
                    Engine.Tap(words.Length > 2 ? float.Parse(words[1], CultureInfo.InvariantCulture) : Screen.width / 2f,
                        words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : Screen.height / 2f);
                    Engine.Frame();
                }
                else if (words[0] == "click") Scenes.Click(words[1], words[2], words.Length > 3 ? words[3] : null);
                else Console.WriteLine("unknown command: " + line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.WriteLine(Scenes.Describe());
        }
    }
}
