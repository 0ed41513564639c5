// Stand-in for OfficeToolStrip.dll, the outside ribbon library Renlevik uses, which no registry
// serves. It holds only the members Renlevik calls: the ribbon keeps its tabs, a tab its panels
// and a panel its buttons as child controls, so a form's control walk reaches every one of them.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OfficeToolStrip
{
    public class Ribbon : FlowLayoutPanel
    {
        public IEnumerable<RibbonTab> Tabs => Controls.OfType<RibbonTab>();
    }

    // A titled box that lines its children up from the left.
    public class RibbonGroup : GroupBox
    {
        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.Dock = DockStyle.Left;
            base.OnControlAdded(e);
        }
    }

    public class RibbonTab : RibbonGroup
    {
        public IEnumerable<RibbonPanel> Panels => Controls.OfType<RibbonPanel>();
    }

    public class RibbonPanel : RibbonGroup
    {
        public IEnumerable<RibbonItem> Items => Controls.OfType<RibbonItem>();
    }

    public class RibbonItem : Button
    {
    }

    public class RibbonButton : RibbonItem
    {
        readonly ToolTip tip = new ToolTip();

        public string ToolTip
        {
            get => tip.GetToolTip(this);
            set => tip.SetToolTip(this, value);
        }
    }
}
