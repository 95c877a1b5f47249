using HalconDotNet;
using System;
using System.Globalization;
using System.Windows.Forms;
using ZenviNo;

// The start: does the host's part for one point-line step, runs it once and shows its form.
// Arguments: line start X Y, line end X Y, point X Y, and optionally the cross angle.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        double[] v = Array.ConvertAll(args, arg => double.Parse(arg, CultureInfo.InvariantCulture));
        var job = new Cthread("流程1");
        UI_Job.M_instance.tbc_jobs.SelectTab("流程1");
        job.OutPuts["图像1.图像"] = new HImage(640, 480);
        job.OutPuts["直线1.直线"] = new QLine(new QPoint(v[0], v[1]), new QPoint(v[2], v[3]));
        job.OutPuts["点1.X"] = v[4];
        job.OutPuts["点1.Y"] = v[5];
        job.OutPuts["点1.角度"] = v.Length > 6 ? v[6] : 0.0;
        var tool = new PointLine();
        tool.ModuleParam = new ModuleParam { ModuleName = "点线构建1", JobName = "流程1", ProjectID = 1, tooltype = "点线构建" };
        var form = new UI_PointLine(tool);
        form.linkControls1.Text = "图像1.图像";
        form.linkControls2.Text = "直线1.直线";
        form.linkControls3.Text = "点1.X";
        form.linkControls4.Text = "点1.Y";
        form.linkControls5.Text = "点1.角度";
        form.Show();
        Console.WriteLine(tool.ExeModule());
        foreach (string name in new[] { "垂足X坐标", "垂足Y坐标", "点线距离" })
            Console.WriteLine("点线构建1." + name + " = " + job.OutPuts["点线构建1." + name]);
        Application.Run(form);
    }
}
