/*
 * Builds the state tree for the grid table element from scratch instead of extending base states.
 * It holds a single "HasColumnHeaders" node that is active while HasColumnHeadersProperty is true.
 * It also adds that state to the base default visible states.
 */
using Telerik.WinControls.Styles;

namespace Telerik.WinControls.UI.StateManagers
{
    public class TableElementStateManagerFactory : Telerik.WinControls.Styles.ItemStateManagerFactory
    {
        protected override StateNodeBase CreateSpecificStates()
        {
            Telerik.WinControls.Styles.CompositeStateNode stateNodes = new Telerik.WinControls.Styles.CompositeStateNode("TableElementStates");

            Telerik.WinControls.Styles.StateNodeWithCondition stateHasColumnHeader = new Telerik.WinControls.Styles.StateNodeWithCondition("HasColumnHeaders", new Telerik.WinControls.SimpleCondition(
                    GridTableElement.HasColumnHeadersProperty, true));
            stateNodes.AddState(stateHasColumnHeader);

            return stateNodes;
        }

        protected override void AddDefaultVisibleStates(ItemStateManager sm)
        {
            // Calling the base first keeps its default visible states before "HasColumnHeaders" is
            // added.
            base.AddDefaultVisibleStates(sm);
            sm.AddDefaultVisibleState("HasColumnHeaders");
        }
    }
}
