/*
 * Holds a dog's randomly rolled stats and caps, starting in the Normal state with zero loyalty.
 * Each getter rolls against loyal on every call, so a bonus appears only some of the time and is
 * zero otherwise.
 */
using UnityEngine;

public class Dog
{
    public enum State
    {
        Normal,
        Hunger
    }

    public State state;

    public float explore;
    public float warning;
    public float appetite;

    public float loyal;

    public int maxExplore;
    public int maxWarning;
    public int maxAppetite;
    public int maxLoyal;

    public Dog()
    {
        state = State.Normal;

        // Unity's integer Random.Range excludes its upper bound, so these caps land in 20..99
        // (appetite 70..99), explore and warning in 1..4, and appetite in 5..9.
        maxExplore = Random.Range(20, 100);
        maxWarning = Random.Range(20, 100);
        maxAppetite = Random.Range(70, 100);
        maxLoyal = 100;

        explore = Random.Range(1, 5);
        warning = Random.Range(1, 5);
        appetite = Random.Range(5, 10);
        loyal = 0;
    }

    public float GetExplorePlus()
    {
        // A roll of 0..99 passes when it is at most loyal, so loyal 0 still passes one roll in 100
        // and loyal 99 or more always passes.
        if(Random.Range(0, 100) <= loyal)
        {
            return explore / 500;
        }
        else
        {
            return 0;
        }
    }

    public float GetWarningPlus()
    {
        if (Random.Range(0, 100) <= loyal)
        {
            return warning / 500;
        }
        else
        {
            return 0;
        }
    }

    public float GetWarningDistance()
    {
        if (Random.Range(0, 100) <= loyal)
        {
            // Example: warning 4 gives 0.5, cut to 0.4 in daylight.
            return warning / 8 * (TimeController.Instance.IsDaylight() ? 0.8f : 1);
        }
        else
        {
            return 0;
        }
    }
}
