/*
 * Keeps one character object active out of characterObjs and exposes its People component, which
 * the save code reads for the player's stats and defaults.
 */
using UnityEngine;

public class CareerController : MonoBehaviour
{
    public static CareerController Instance;
    public GameObject[] characterObjs;
    [HideInInspector]
    public People people;
    void Awake()
    {
        Instance = this;
    }

    public void SelectCharacter(int index)
    {
        for (int i = 0; i < characterObjs.Length; i++)
        {
            // An index outside the array deactivates every character and leaves people unchanged.
            if (i == index)
            {
                characterObjs[i].SetActive(true);
                people = characterObjs[i].GetComponent<People>();
            }
            else
            {
                characterObjs[i].SetActive(false);
            }
        }
    }
}
