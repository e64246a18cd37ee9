/*
 * Recycles maze pieces already placed in the scene. Each time the player enters this trigger, a
 * random normalPieces entry not yet in currentPieces is activated at the stored pivot, this
 * trigger moves there, and the pivot advances to the new piece's NextPiece child. That piece's
 * RessurectPoint child becomes the GameManager's resurrection point. Once more than three pieces
 * are active, the oldest is hidden and dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class Maze : MonoBehaviour
{
    public GameObject[] easyPieces;
    public GameObject[] normalPieces;
    public GameObject[] hardPieces;

    public List<GameObject> currentPieces;
    private Vector3 nextPosPivot;

    private GameManager gm;

    private int contadorDePieces;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        NextPositionPivot();
    }

    public void NextPiece()
    {
        int r = Random.Range(0, normalPieces.Length);

        while (currentPieces.Contains(normalPieces[r]))
        {
            r = Random.Range(0, normalPieces.Length);
        }

        GameObject pieceToActivate = normalPieces[r];

        pieceToActivate.SetActive(true);
        currentPieces.Add(pieceToActivate);
        pieceToActivate.transform.position = nextPosPivot;

        transform.position = nextPosPivot;
        NextPositionPivot();

        if(currentPieces.Count > 3)
        {
            currentPieces[0].SetActive(false);
            currentPieces.RemoveAt(0);
        }
    }

    void NextPositionPivot()
    {
        // Requires currentPieces to be non-empty and every piece to have children named NextPiece
        // and RessurectPoint.
        nextPosPivot = currentPieces[currentPieces.Count - 1].transform.Find("NextPiece").position;
        gm.ressurectPoint = currentPieces[currentPieces.Count - 1].transform.Find("RessurectPoint");
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            Debug.Log("GERANDO NOVO PEDACO DO MAZE");

            NextPiece();
            contadorDePieces++;
            if(contadorDePieces % 4 == 0)
            {
                CleaningMemory();
            }
        }
    }

    void CleaningMemory()
    {
        Debug.Log("CleaningMemory");
    }

}
