/*
 * Keeps the track extending ahead of the player. Start adopts the scene's starting pieces as the
 * active list and links each one to this Level, so that list must not be empty. Each AddNewPiece
 * call, triggered by a Piece, instantiates a random prefab one pieceSize ahead of the last active
 * piece along this object's forward axis.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    [SerializeField]
    private float pieceSize;
    [SerializeField]
    private List<GameObject> levelPieces;
    [SerializeField]
    private List<Piece> startLevelPieces;

    private List<Piece> activePieces;

    void Start()
    {
        activePieces = new List<Piece>();
        
        for (int i = 0; i < startLevelPieces.Count; i++)
        {
            activePieces.Add(startLevelPieces[i]);
            activePieces[i].Level = this;
        }
    }

    public void AddNewPiece()
    {
        int pieceIndex = Random.Range(0, levelPieces.Count);

        Vector3 spawnPosition = activePieces[activePieces.Count - 1].transform.position + 
            transform.forward * pieceSize;

        Piece piece = Instantiate(levelPieces[pieceIndex], spawnPosition, Quaternion.identity).GetComponent<Piece>();

        Debug.Log(piece);

        piece.Level = this;

        activePieces.Add(piece);
    }
}
