/*
 * A screen whose ShowPersonnalData just activates gameObject_personnalData.
 */
using UnityEngine;

public class StateConfig : StateProcess
{
    public GameObject gameObject_personnalData;

    public void ShowPersonnalData()
    {
        gameObject_personnalData.SetActive(true);
    }
}
