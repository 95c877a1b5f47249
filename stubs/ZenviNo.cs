// Stand-in for the vision host that loads tool plug-ins: only the members that the PointLine
// tool, its form and the example call.
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZenviNo
{
    public enum DataType { Image, Line, Double }

    [Serializable]
    public class QPoint
    {
        public double X, Y;
        public QPoint(double x, double y) { X = x; Y = y; }
    }

    [Serializable]
    public class QLine
    {
        public QPoint 起点, 终点;
        public QLine(QPoint start, QPoint end) { 起点 = start; 终点 = end; }
    }

    [Serializable]
    public class CommonResult
    {
        public int ProjectId;
        public string Tooltype;
        public double Q_X, Q_Y, Distance;
    }

    [Serializable]
    public class ModuleParam
    {
        public string ModuleName, tooltype, JobName;
        public int ProjectID;
    }

    [Serializable]
    public abstract class ToolBase
    {
        public ModuleParam ModuleParam = new ModuleParam();
        public abstract bool ExeModule();
        public Cthread GetJoeName() => Cthread.FindJobByName(ModuleParam.JobName);
        public void AddOutPutParam(string name, string type, object value) => GetJoeName().OutPuts[ModuleParam.ModuleName + "." + name] = value;
    }

    // A job: its steps' outputs by "module.name" and their results.
    public class Cthread
    {
        internal static readonly Dictionary<string, Cthread> Jobs = new Dictionary<string, Cthread>();
        public string jobName;
        public Dictionary<string, object> OutPuts = new Dictionary<string, object>();
        public Dictionary<string, List<CommonResult>> ResultsDic;

        public Cthread(string name)
        {
            jobName = name;
            Jobs[name] = this;
            UI_Job.M_instance.tbc_jobs.TabPages.Add(name, name);
        }

        public static Cthread FindJobByName(string name) => Jobs.TryGetValue(name, out Cthread job) ? job : null;
        public object GeOutPutParamByName(string name, DataType dataType) => OutPuts[name];
    }

    public class UI_Job
    {
        public static readonly UI_Job M_instance = new UI_Job();
        public TabControl tbc_jobs = new TabControl();
    }

    public class UI_Out
    {
        public static readonly UI_Out M_instance = new UI_Out();
        public void Output(string message, Color color) => Console.WriteLine(message);
        public void OutputMsg(string message, Color color) => Console.WriteLine(message);
    }

    public static class Log
    {
        public static void SaveError(Exception e) => Console.Error.WriteLine(e);
    }

    public class LinkControls : ComboBox
    {
        public DataType DataType;

        // Lists the jobs' output names on focus, before the list drops down: Mono sizes the list
        // before it calls OnDropDown, so names added there show only from the second drop-down on.
        protected override void OnEnter(EventArgs e)
        {
            Items.Clear();
            Items.AddRange(Cthread.Jobs.Values.SelectMany(job => job.OutPuts.Keys).ToArray<object>());
            base.OnEnter(e);
        }
    }

    public class CNumeric : TextBox
    {
        public string Value { get => Text; set => Text = value; }
    }

    // Shows an image's extent as a gray placeholder, with the contours drawn over it.
    public class HWindow_Final : Control
    {
        public HImage Image;
        public readonly List<Tuple<HXLDCont, string>> Drawn = new List<Tuple<HXLDCont, string>>();

        public void HobjectToHimage(HObject image)
        {
            Image = (HImage)image;
            Drawn.Clear();
            Invalidate();
        }

        public void DispObj(HObject obj, string color)
        {
            Drawn.Add(Tuple.Create((HXLDCont)obj, color));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            float scale = Image == null ? 1 : Math.Min((float)Width / Image.Width, (float)Height / Image.Height);
            if (Image != null)
                e.Graphics.FillRectangle(Brushes.Gray, 0, 0, Image.Width * scale, Image.Height * scale);
            foreach (var drawn in Drawn)
                using (var pen = new Pen(Color.FromName(drawn.Item2), 2))
                    for (int i = 0; i < drawn.Item1.Rows.Count; i++)
                        e.Graphics.DrawLines(pen, drawn.Item1.Rows[i].Select((row, j) => new PointF((float)drawn.Item1.Cols[i][j] * scale, (float)row * scale)).ToArray());
            base.OnPaint(e);
        }
    }
}
