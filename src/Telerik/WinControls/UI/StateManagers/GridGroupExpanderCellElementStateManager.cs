/*
 * Adds an "Expanded" state for group expander cells, driven by ExpandedProperty being true, so
 * themes can style open groups. The override of AddDefaultVisibleStates makes "Expanded" the only
 * default visible state.
 */
namespace Telerik.WinControls.UI.StateManagers
{
    public class GridGroupExpanderCellElementStateManager : GridCellElementStateManagerFactory
    {
        protected override Telerik.WinControls.Styles.StateNodeBase CreateSpecificStates()
        {
            Telerik.WinControls.Styles.StateNodeBase baseStateNode = base.CreateSpecificStates();
            Telerik.WinControls.Styles.StateNodeBase expandedNode = new Telerik.WinControls.Styles.StateNodeWithCondition("Expanded", new Telerik.WinControls.SimpleCondition(GridGroupExpanderCellElement.ExpandedProperty, true));
            // Unlike the data-cell manager, a non-composite base node is returned unchanged,
            // without the Expanded state.
            Telerik.WinControls.Styles.CompositeStateNode composite = baseStateNode as Telerik.WinControls.Styles.CompositeStateNode;
            if (composite != null)
            {
                composite.AddState(expandedNode);
            }

            return baseStateNode;
        }

        protected override void AddDefaultVisibleStates(Telerik.WinControls.Styles.ItemStateManager sm)
        {
            // The base implementation is not called, so base default visible states are not added.
            sm.AddDefaultVisibleState("Expanded");
        }
    }
}
