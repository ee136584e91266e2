// Stand-in for Telerik UI for WinForms (not served by any registry here): the element
// properties, conditions and state nodes that the state managers in src/Telerik build on.
using System.Collections.Generic;

namespace Telerik.WinControls
{
    public class RadProperty
    {
        public readonly string Name;

        public RadProperty(string name)
        {
            Name = name;
        }
    }

    public class SimpleCondition
    {
        public readonly RadProperty Property;
        public readonly object Value;

        public SimpleCondition(RadProperty property, object value)
        {
            Property = property;
            Value = value;
        }
    }
}

namespace Telerik.WinControls.Styles
{
    public class StateNodeBase
    {
        public readonly string Name;

        public StateNodeBase(string name)
        {
            Name = name;
        }
    }

    public class StateNodeWithCondition : StateNodeBase
    {
        public readonly SimpleCondition Condition;

        public StateNodeWithCondition(string name, SimpleCondition condition) : base(name)
        {
            Condition = condition;
        }
    }

    public class CompositeStateNode : StateNodeBase
    {
        public readonly List<StateNodeBase> States = new List<StateNodeBase>();

        public CompositeStateNode(string name) : base(name)
        {
        }

        public void AddState(StateNodeBase state)
        {
            States.Add(state);
        }
    }

    /// <summary>
    /// Here the state manager only records its root state and the default visible state names.
    /// Nothing checks the conditions against elements, which Telerik's state manager does to switch
    /// an element's visual state.
    /// </summary>
    public class ItemStateManager
    {
        public StateNodeBase RootState;
        public readonly List<string> DefaultVisibleStates = new List<string>();

        public void AddDefaultVisibleState(string state)
        {
            DefaultVisibleStates.Add(state);
        }
    }

    /// <summary>A factory's state manager holds its specific states and default visible states.</summary>
    public abstract class ItemStateManagerFactory
    {
        public ItemStateManager CreateStateManager()
        {
            ItemStateManager sm = new ItemStateManager { RootState = CreateSpecificStates() };
            AddDefaultVisibleStates(sm);
            return sm;
        }

        protected abstract StateNodeBase CreateSpecificStates();

        protected virtual void AddDefaultVisibleStates(ItemStateManager sm)
        {
        }
    }
}

namespace Telerik.WinControls.UI
{
    using Telerik.WinControls.Styles;

    public class GridCellElementStateManagerFactory : ItemStateManagerFactory
    {
        protected override StateNodeBase CreateSpecificStates()
        {
            return new CompositeStateNode("CellElementStates");
        }
    }

    public static class GridDataCellElement
    {
        public static readonly RadProperty IsInEditModeProperty = new RadProperty("IsInEditMode");
        public static readonly RadProperty IsLastDataCellProperty = new RadProperty("IsLastDataCell");
    }

    public static class GridGroupExpanderCellElement
    {
        public static readonly RadProperty ExpandedProperty = new RadProperty("Expanded");
    }

    public static class GridTableElement
    {
        public static readonly RadProperty HasColumnHeadersProperty = new RadProperty("HasColumnHeaders");
    }
}
