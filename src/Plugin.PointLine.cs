/*
 * Computes the perpendicular distance from a linked point to a linked line and the foot of that
 * perpendicular, for one step of a job. ExeModule drives the run: Getimage resolves each linked
 * input by name from the owning unit and draws the image, line and point, then the distance and
 * foot are computed. The results are stored in the unit's results dictionary under the module
 * name, published as output parameters and written to the UI. Getimage must run before
 * GetFootOfPerpendicular, because the foot reads the line and point fields that Getimage fills.
 */
using HalconDotNet;
using ZenviNo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ZenviNo
{
    [Serializable]
    [Category("几何关系")]
    [DisplayName("点线构建")]
    public class PointLine : ToolBase
    {
        /// <summary>
        /// Not serialized, so after loading it is null and Getimage resolves it again through
        /// GetJoeName before any input is read.
        /// </summary>
        [NonSerialized]
        private Cthread unitCell;
        /// <summary>
        /// Each link name selects one input: image, line, point X, point Y, point angle. A null
        /// name skips that input, and its field keeps the value from the previous run.
        /// </summary>
        internal string Linkstring1 = null;
        internal string Linkstring2 = null;
        internal string Linkstring3 = null;
        internal string Linkstring4 = null;
        internal string Linkstring5 = null;
        internal double pointx1 = 0;
        internal double pointy1 = 0;
        internal double pointa = 0;
        internal double linepointX = 0;
        internal double linepointY = 0;
        private HTuple distanpl;
        /// <summary>
        /// The same result object and list are reused on every run; the list is cleared and
        /// refilled, so the dictionary entry holds just the latest result.
        /// </summary>
        private CommonResult commonResult = new CommonResult();
        private List<CommonResult> ResultsList = new List<CommonResult>();
        private object sender1 = new object();
        private object sender2 = new object();
        private object sender3 = new object();
        private object sender4 = new object();
        private object sender5 = new object();
        internal QLine inputLine1;
        private HImage Image;
        [NonSerialized]
        private HXLDCont Line1;
        [NonSerialized]
        private HXLDCont Point;
        [NonSerialized]
        private HXLDCont Foot;
        internal void Getimage()
        {
            try
            {
                if (unitCell == null)
                {
                    unitCell = GetJoeName();
                }
                if (Linkstring1 != null)
                {
                    DataType dataType = UI_PointLine.Instance.linkControls1.DataType;
                    sender1 = unitCell.GeOutPutParamByName(Linkstring1, dataType);
                    Image = (HImage)sender1;
                }
                if (Linkstring2 != null)
                {
                    // The contour is rebuilt in place on each run, as the crosses are, so the drawn
                    // line always matches the current input and no earlier contour is left behind.
                    if (Line1 == null) Line1 = new HXLDCont();
                    DataType dataType = UI_PointLine.Instance.linkControls2.DataType;
                    sender2 = unitCell.GeOutPutParamByName(Linkstring2, dataType);
                    inputLine1 = (QLine)sender2;
                    Line1.GenContourPolygonXld(new HTuple(inputLine1.起点.X).TupleConcat(inputLine1.终点.X), new HTuple(inputLine1.起点.Y).TupleConcat(inputLine1.终点.Y));
                }
                if (Linkstring3 != null)
                {
                    DataType dataType = UI_PointLine.Instance.linkControls3.DataType;
                    sender3 = unitCell.GeOutPutParamByName(Linkstring3, dataType);
                    // The fetched value is converted through its string form, so a value that does
                    // not parse throws, and the catch below reports it and rethrows.
                    pointx1 = Convert.ToDouble(sender3.ToString());
                }
                if (Linkstring4 != null)
                {
                    DataType dataType = UI_PointLine.Instance.linkControls4.DataType;
                    sender4 = unitCell.GeOutPutParamByName(Linkstring4, dataType);
                    pointy1 = Convert.ToDouble(sender4.ToString());
                }
                if (Linkstring5 != null)
                {
                    DataType dataType = UI_PointLine.Instance.linkControls5.DataType;
                    sender5 = unitCell.GeOutPutParamByName(Linkstring5, dataType);
                    pointa = Convert.ToDouble(sender5.ToString());
                }
                if (Image != null)
                {
                    if (UI_PointLine.Instance.Visible == true)
                    {
                        // The image is shown only when the job of the selected tab is this tool's
                        // own unit, so a run in a background job does not redraw the window.
                        if (unitCell.jobName == Cthread.FindJobByName(UI_Job.M_instance.tbc_jobs.SelectedTab.Text).jobName)
                        {
                            UI_PointLine.Instance.hWindow_Final1.HobjectToHimage(Image);
                        }
                    }
                }
                if (Line1 != null)
                {
                    if (UI_PointLine.Instance.Visible == true)
                    {
                        UI_PointLine.Instance.hWindow_Final1.DispObj(Line1, "green");
                    }
                }
                // A zero in either coordinate is treated as "no point", so no cross is drawn for a
                // point at row or column zero.
                if (pointy1 != 0 && pointx1 != 0)
                {
                    if (Point == null) Point = new HXLDCont();
                    if (UI_PointLine.Instance.Visible == true)
                    {
                        Point.GenCrossContourXld(pointx1, pointy1, 10, pointa);
                        UI_PointLine.Instance.hWindow_Final1.DispObj(Point, "red");
                    }
                }
            }
            catch
            {
                // Any failure while fetching or drawing is reported here and fails the step, so no
                // result is computed from the values of an earlier run.
                UI_Out.M_instance.Output("获取对象失败", System.Drawing.Color.Red);
                throw;
            }
        }
        /// <summary>
        /// Projects the point onto the infinite line through the start and end points and may draw
        /// a blue cross at the foot.
        /// </summary>
        public void GetFootOfPerpendicular(out double linepointX, out double linepointY)
        {

            double lineVectorX = inputLine1.起点.X - inputLine1.终点.X;
            double lineVectorY = inputLine1.起点.Y - inputLine1.终点.Y;

            // A degenerate line (start and end within 1e-8) has no direction, so the foot is
            // reported as (0,0) rather than dividing by zero.
            if (Math.Abs(lineVectorX) < 1e-8 && Math.Abs(lineVectorY) < 1e-8)
            {
                linepointX = 0;
                linepointY = 0;
            }
            else
            {
                // t is the dot product of (point − start) with the direction (start − end),
                // divided by its squared length, and the foot is start + t·direction. Example:
                // start (2,2), end (12,2), point (6,5): direction (−10,0), t = −40/100 = −0.4,
                // foot = (2 + 4, 2) = (6,2).
                double t = (pointx1 - inputLine1.起点.X) * (inputLine1.起点.X - inputLine1.终点.X) + (pointy1 - inputLine1.起点.Y) * (inputLine1.起点.Y - inputLine1.终点.Y);
                t /= lineVectorX * lineVectorX + lineVectorY * lineVectorY;
                linepointX = inputLine1.起点.X + t * lineVectorX;
                linepointY = inputLine1.起点.Y + t * lineVectorY;

                if (linepointX != 0 && linepointY != 0)
                {
                    if (Foot == null) Foot = new HXLDCont();
                    if (UI_PointLine.Instance.Visible == true)
                    {
                        Foot.GenCrossContourXld(linepointX, linepointY, 10, 0);
                        UI_PointLine.Instance.hWindow_Final1.DispObj(Foot, "blue");
                    }
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing; any exception, including those rethrown by Getimage,
        /// is logged and fails the step.
        /// </summary>
        public override bool ExeModule()
        {
            try {
                if ( UI_PointLine.Instance == null) { UI_Out.M_instance.OutputMsg("未实例，需要重新配置参数", System.Drawing.Color.Red); return false; }
                Getimage();
                // The distance is to the infinite line, not the segment; with the example above it
                // is 3.
                distanpl = HMisc.DistancePl(pointx1, pointy1, inputLine1.起点.X, inputLine1.起点.Y, inputLine1.终点.X, inputLine1.终点.Y);
                GetFootOfPerpendicular(out linepointX, out linepointY);
                if (commonResult == null) commonResult = new CommonResult();
                if (ResultsList == null) ResultsList = new List<CommonResult>();
                if (ResultsList.Count > 0) ResultsList.Clear();
                // The dictionary is created on first use and the list is registered under the
                // module name, so later steps can look up this tool's results by that name.
                if (unitCell.ResultsDic == null)
                    unitCell.ResultsDic = new Dictionary<string, List<CommonResult>>();
                if (!unitCell.ResultsDic.ContainsKey(this.ModuleParam.ModuleName))
                {
                    unitCell.ResultsDic.Add(this.ModuleParam.ModuleName, ResultsList);
                }

                commonResult.ProjectId = this.ModuleParam.ProjectID;
                commonResult.Tooltype = this.ModuleParam.tooltype;
                commonResult.Q_X = linepointX;
                commonResult.Q_Y = linepointY;
                commonResult.Distance = distanpl;
                ResultsList.Add(commonResult);
                unitCell.ResultsDic[this.ModuleParam.ModuleName] = ResultsList;

                // The foot coordinates and the distance are published as outputs for downstream
                // tools to link to by these names.
                AddOutPutParam("垂足X坐标", DataType.Double.ToString(), linepointX);
                AddOutPutParam("垂足Y坐标", DataType.Double.ToString(), linepointY);
                AddOutPutParam("点线距离", DataType.Double.ToString(), distanpl);
                // The UI fields take string values, so the results are shown in their default text
                // form.
                UI_PointLine.Instance.cNumericDistance.Value = distanpl.ToString();
                UI_PointLine.Instance.cNumericX.Value = linepointX.ToString();
                UI_PointLine.Instance.cNumericY.Value = linepointY.ToString();

                return true;
            }
            catch (Exception e)
            {
                Log.SaveError(e);
                return false;
            }
        }
    }
}
