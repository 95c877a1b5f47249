using HalconDotNet;
using System;
using Xunit;
using ZenviNo;

public class PointLineTests
{
    // The earlier steps' outputs in a new job, as the example publishes them.
    private static Cthread Job(string name, QLine line, double x, double y)
    {
        var job = new Cthread(name);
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
        for (int i = 0; i < links.Length; i++)
            controls[i].Text = links[i];
        return tool;
    }

    private static readonly string[] Links = { "图像1.图像", "直线1.直线", "点1.X", "点1.Y" };

    private static double Out(Cthread job, string name)
    {
        return Convert.ToDouble(job.OutPuts[name].ToString());
    }

    [Fact]
    public void RunPublishesFootAndDistance()
    {
        var job = Job("运行", new QLine(new QPoint(0, 0), new QPoint(10, 0)), 3, 4);
        Assert.True(Step("运行", "点线构建1", Links).ExeModule());
        Assert.Equal(3, Out(job, "点线构建1.垂足X坐标"));
        Assert.Equal(0, Out(job, "点线构建1.垂足Y坐标"));
        Assert.Equal(4, Out(job, "点线构建1.点线距离"));
    }
}
