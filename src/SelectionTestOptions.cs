/*
 * Fills the DynamicSelection on the same object with four text options split over two rows, and
 * marks only "Yeti" as correct.
 */
using UnityEngine;

public class SelectionTestOptions : MonoBehaviour
{
    void Start()
    {
        DynamicSelection dyn = GetComponent<DynamicSelection>();
        dyn.AddTextOption("Airplane");
        dyn.AddTextOption("Robot");
        dyn.AddRow();
        dyn.AddTextOption("Yeti").correct = true;
        dyn.AddTextOption("Home");
    }

    void Update()
    {

    }
}
