/*
 * Tests put outputs into a job under the names earlier steps would use and link a step to them by
 * typing into its form. They then run the step and check what it publishes, the form's values, the
 * window's drawing and its failure messages.
 */
using HalconDotNet;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenviNo;

public class PointLineTests
{
    // The earlier steps' outputs in a new job, as the example publishes them.
    private static Cthread Job(string name, QLine line, double x, double y)
    {
        var job = new Cthread(name);
        // Keys have the form module.output and match the Links entries.
        job.OutPuts["图像1.图像"] = new HImage(640, 480);
        job.OutPuts["直线1.直线"] = line;
        job.OutPuts["点1.X"] = x;
        job.OutPuts["点1.Y"] = y;
        return job;
    }

    // A step and its form, linked as a user picks the links in the form.
    private static PointLine Step(string job, string module, params string[] links)
    {
        var tool = new PointLine { ModuleParam = new ModuleParam { ModuleName = module, JobName = job, ProjectID = 7, tooltype = "点线构建" } };
        var form = new UI_PointLine(tool);
        var controls = new[] { form.linkControls1, form.linkControls2, form.linkControls3, form.linkControls4 };
        // Setting Text raises TextChanged, which stores the link on the tool. The fifth link stays
        // unset.
        for (int i = 0; i < links.Length; i++)
            controls[i].Text = links[i];
        return tool;
    }

    private static readonly string[] Links = { "图像1.图像", "直线1.直线", "点1.X", "点1.Y" };

    // Runs the step, checks what it returns and gives what it output.
    private static string Run(PointLine tool, bool expected)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // Restoring the console in finally keeps later output off the captured writer, even when
        // the assertion fails.
        try { Assert.Equal(expected, tool.ExeModule()); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    private static double Out(Cthread job, string name)
    {
        return Convert.ToDouble(job.OutPuts[name].ToString());
    }

    [Fact]
    public void RunPublishesFootAndDistance()
    {
        // The point (3,4) and the x-axis line give a foot of (3,0) and a distance of 4.
        var job = Job("运行", new QLine(new QPoint(0, 0), new QPoint(10, 0)), 3, 4);
        Run(Step("运行", "点线构建1", Links), true);
        Assert.Equal(3, Out(job, "点线构建1.垂足X坐标"));
        Assert.Equal(0, Out(job, "点线构建1.垂足Y坐标"));
        Assert.Equal(4, Out(job, "点线构建1.点线距离"));
    }

    [Fact]
    public void RunsKeepOneResultFromTheLastRun()
    {
        var job = Job("两次", new QLine(new QPoint(0, 0), new QPoint(10, 0)), 3, 4);
        var tool = Step("两次", "点线构建1", Links);
        Run(tool, true);
        // Rerunning with the point (5,2) should give a foot of (5,0) and a distance of 2.
        // ProjectId and Tooltype are read at the second run, as 8 and "点线".
        job.OutPuts["点1.X"] = 5.0;
        job.OutPuts["点1.Y"] = 2.0;
        tool.ModuleParam.ProjectID = 8;
        tool.ModuleParam.tooltype = "点线";
        Run(tool, true);
        // A single entry means a rerun replaces the earlier result rather than adding to it.
        var result = Assert.Single(job.ResultsDic["点线构建1"]);
        Assert.Equal(new object[] { 8, "点线", 5.0, 0.0, 2.0 }, new object[] { result.ProjectId, result.Tooltype, result.Q_X, result.Q_Y, result.Distance });
        var form = UI_PointLine.Instance;
        Assert.Equal(new[] { "2", "5", "0" }, new[] { form.cNumericDistance.Value, form.cNumericX.Value, form.cNumericY.Value });
    }

    [Fact]
    public void LineWithoutLengthGivesZeroFootAndDistanceToThePoint()
    {
        var job = Job("重合", new QLine(new QPoint(2, 2), new QPoint(2, 2)), 5, 6);
        Run(Step("重合", "点线构建1", Links), true);
        // The line has no length, so the foot comes out as (0,0) and the distance 5 is the gap
        // from (5,6) to (2,2).
        Assert.Equal(new[] { 0.0, 0, 5 }, new[] { Out(job, "点线构建1.垂足X坐标"), Out(job, "点线构建1.垂足Y坐标"), Out(job, "点线构建1.点线距离") });
    }

    [Fact]
    public void RunWithoutFormFails()
    {
        // Other tests leave Instance set, so it is cleared here before the run.
        UI_PointLine.Instance = null;
        Assert.Contains("未实例，需要重新配置参数", Run(new PointLine(), false));
    }

    [Fact]
    public void MissingLinkedOutputIsReportedAndRunFails()
    {
        var job = Job("缺少", new QLine(new QPoint(0, 0), new QPoint(10, 0)), 3, 4);
        Assert.Contains("获取对象失败", Run(Step("缺少", "点线构建1", "图像1.图像", "直线9.直线", "点1.X", "点1.Y"), false));
        var tool = Step("缺少", "点线构建2", Links);
        Run(tool, true);
        // The run fails after a run that succeeded, so the linked output is fetched on every run.
        job.OutPuts.Remove("点1.X");
        Assert.Contains("获取对象失败", Run(tool, false));
    }

    [Fact]
    public void WindowShowsImageOfSelectedJobAndDrawsLinePointAndFoot()
    {
        var job = Job("窗口", new QLine(new QPoint(0, 0), new QPoint(10, 10)), 2, 6);
        new Cthread("窗口另一");
        var tool = Step("窗口", "点线构建1", Links);
        var window = UI_PointLine.Instance.hWindow_Final1;
        UI_PointLine.Instance.Show();
        // Selecting this job's tab makes the run show its image in the window.
        UI_Job.M_instance.tbc_jobs.SelectTab("窗口");
        Run(tool, true);
        Assert.Same(job.OutPuts["图像1.图像"], window.Image);
        Assert.Equal(new[] { "green", "red", "blue" }, window.Drawn.Select(drawn => drawn.Item2));
        // With X set to 0, only the green and blue drawings remain.
        job.OutPuts["点1.X"] = 0.0;
        Run(tool, true);
        Assert.Equal(new[] { "green", "blue" }, window.Drawn.Select(drawn => drawn.Item2));
        UI_Job.M_instance.tbc_jobs.SelectTab("窗口另一");
        // Another job's tab is selected here, so the run leaves the cleared image unset.
        window.Image = null;
        Run(tool, true);
        Assert.Null(window.Image);
    }

    [Fact]
    public void LaterStepReadsPublishedOutputs()
    {
        var job = Job("后续", new QLine(new QPoint(0, 0), new QPoint(10, 10)), 2, 6);
        Run(Step("后续", "点线构建1", Links), true);
        // Step 1 gives a foot of (4,4) and a distance of 2√2. Step 2's point is therefore (4,
        // 2√2), which lies 2√2−2 from the line y=x with its foot at 2+√2 on each axis.
        Run(Step("后续", "点线构建2", "图像1.图像", "直线1.直线", "点线构建1.垂足X坐标", "点线构建1.点线距离"), true);
        var result = job.ResultsDic["点线构建2"][0];
        Assert.Equal(2 + Math.Sqrt(2), result.Q_X, 10);
        Assert.Equal(2 + Math.Sqrt(2), result.Q_Y, 10);
        Assert.Equal(2 * Math.Sqrt(2) - 2, result.Distance, 10);
    }
}
