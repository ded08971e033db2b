namespace Rendalor.SELNOVAN.CombiTest.TestPlan.InsertLocationCheckers
{
    /// <summary>
    /// Where a node goes relative to the drop target: Before = first child of the target,
    /// After = next sibling of the target, NotPossible = refused.
    /// </summary>
    public enum InsertNodeLocation
    {
        NotPossible,
        Before,
        After
    }

    public enum InsertionType
    {
        DropAndDrop
    }
}
