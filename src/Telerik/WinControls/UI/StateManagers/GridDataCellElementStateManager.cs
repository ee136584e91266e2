/*
 * Adds two conditional states for data cells to the states built by the base factory.
 * "IsInEditMode" becomes active while the cell's IsInEditModeProperty is true, and
 * "IsLastDataCell" while IsLastDataCellProperty is true. That lets themes style editing cells and
 * the last cell separately.
 */
namespace Telerik.WinControls.UI.StateManagers
{
    public class GridDataCellElementStateManager : GridCellElementStateManagerFactory
    {
        protected override Telerik.WinControls.Styles.StateNodeBase CreateSpecificStates()
        {
            Telerik.WinControls.Styles.StateNodeBase inEditModeNode = new Telerik.WinControls.Styles.StateNodeWithCondition("IsInEditMode", new Telerik.WinControls.SimpleCondition(
                    GridDataCellElement.IsInEditModeProperty, true));

            Telerik.WinControls.Styles.StateNodeBase lastCellNode = new Telerik.WinControls.Styles.StateNodeWithCondition("IsLastDataCell", new Telerik.WinControls.SimpleCondition(
                    GridDataCellElement.IsLastDataCellProperty, true));

            // The cast assumes the base always returns a composite node. Any other node type
            // throws InvalidCastException here.
            Telerik.WinControls.Styles.CompositeStateNode specificStates = (Telerik.WinControls.Styles.CompositeStateNode)base.CreateSpecificStates();
            specificStates.AddState(inEditModeNode);
            specificStates.AddState(lastCellNode);

            return specificStates;
        }
    }
}
