/*
 * Builds the point-line tool's form: a left panel of label/control rows for five links and three
 * result numbers, and a display window that fills the rest. Each link control writes its text back
 * to the tool's matching link property, with empty text cleared to null. The constructor stores
 * the form in the static Instance, so only the most recently built form is reachable there.
 */
using System;
using System.Windows.Forms;

namespace ZenviNo
{
    // The point-line tool's form: its five links, its results and the window that shows the run.
    public class UI_PointLine : Form
    {
        public static UI_PointLine Instance;
        public LinkControls linkControls1, linkControls2, linkControls3, linkControls4, linkControls5;
        public CNumeric cNumericDistance, cNumericX, cNumericY;
        public HWindow_Final hWindow_Final1 = new HWindow_Final { Dock = DockStyle.Fill };
        private readonly TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Left, ColumnCount = 2, AutoSize = true };

        public UI_PointLine(PointLine tool)
        {
            Instance = this;
            Text = "点线构建";
            Size = new System.Drawing.Size(900, 560);
            linkControls1 = Link("图像", DataType.Image, tool.Linkstring1, link => tool.Linkstring1 = link);
            linkControls2 = Link("直线", DataType.Line, tool.Linkstring2, link => tool.Linkstring2 = link);
            linkControls3 = Link("点X", DataType.Double, tool.Linkstring3, link => tool.Linkstring3 = link);
            linkControls4 = Link("点Y", DataType.Double, tool.Linkstring4, link => tool.Linkstring4 = link);
            linkControls5 = Link("角度", DataType.Double, tool.Linkstring5, link => tool.Linkstring5 = link);
            cNumericDistance = Add("点线距离", new CNumeric());
            cNumericX = Add("垂足X坐标", new CNumeric());
            cNumericY = Add("垂足Y坐标", new CNumeric());
            // The fill window is added before the left-docked panel, so the panel is docked first
            // and the window takes the remaining space.
            Controls.Add(hWindow_Final1);
            Controls.Add(panel);
        }

        private LinkControls Link(string label, DataType dataType, string link, Action<string> setLink)
        {
            var control = Add(label, new LinkControls { DataType = dataType, Text = link ?? "", Width = 160 });
            // Attached after Text is set, so the initial value does not call setLink. Empty text
            // maps back to null, which mirrors the null-to-empty mapping above.
            control.TextChanged += (s, e) => setLink(control.Text == "" ? null : control.Text);
            return control;
        }

        private T Add<T>(string label, T control) where T : Control
        {
            // The label goes in before the control, so the two-column panel puts the label in the
            // first column and the control beside it in the same row.
            panel.Controls.Add(new Label { Text = label, AutoSize = true });
            panel.Controls.Add(control);
            return control;
        }
    }
}
