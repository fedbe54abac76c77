/*
 * Plots live meter readings of voltage, current, impedance and temperature against the seconds
 * elapsed since the first reading. AddPoint only queues a reading. pointAddTimer_Tick then takes
 * one queued reading per tick, adds it to all four series and updates the running means. It then
 * calls ReCalcuZoom and RefreshCustomGrid to move the zoom bar, zoom every area and relabel the
 * axes. Clicks on custom legend items switch between four separate areas and a combined overlay,
 * hide single series, reset, capture, open settings or start an export. The export runs on
 * backgroundWorker1 and reads the series points, so plotting, reset and settings all check IsBusy
 * and hold off while it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;
using System.Text;

namespace BatteryLink
{
    public partial class MonitorChart : UserControl
    {
        /// <summary>
        /// Readings queued by AddPoint and not yet plotted. pointAddTimer_Tick removes them from
        /// the front one at a time, and ResetGraph empties the list.
        /// </summary>
        readonly List<MeterData> buffer = new List<MeterData>();
        /// <summary>
        /// Gray used for every axis line, grid, tick mark and border of the first six chart areas.
        /// </summary>
        private readonly Color axisColor = Color.FromArgb(134, 134, 134);
        /// <summary>
        /// One color per quantity, in the order Volt, Current, Impedance, Temprature.
        /// ChartInitialize gives the same color to the series, to its legend item and to the
        /// gradient of its area, so the three stay matched.
        /// </summary>
        readonly Color[] seriesColor = new Color[4];
        /// <summary>
        /// Width in seconds of the window shown when "latest" is checked.
        /// comboBox2_SelectedIndexChanged sets it and ReCalcuZoom reads it.
        /// </summary>
        int viewLastSeconds = 10;
        /// <summary>
        /// Follow mode, set from checkBox2. When true, each plotted reading moves the zoom bar view
        /// so it ends at the newest second.
        /// </summary>
        bool viewLast = false;
        /// <summary>
        /// InitializeComponent has to run first, because ChartInitialize works on the controls,
        /// areas and series it creates.
        /// </summary>
        public MonitorChart()
        {
            InitializeComponent();
            ChartInitialize();
        }

        /// <summary>
        /// Sets up the chart once. It renames the seven areas, colors the four series and registers
        /// the legend images. It then builds the custom legend, styles the areas and lays out the
        /// three combined-view areas, which start hidden.
        /// </summary>
        private void ChartInitialize()
        {
            // ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Selecting the first entry, "10s", raises comboBox2_SelectedIndexChanged, so
            // viewLastSeconds and the shown combo text agree from the start.
            comboBox2.SelectedItem = comboBox2.Items[0];
            comboBox2.Update();
            // Areas 0 to 3 get the four series names, in the order Volt, Impedance, Current,
            // Temprature, so by index they do not follow the series order. All later code finds
            // them by name. The area gradient lookup, the mean strip lines and the legend toggle
            // all depend on area and series names being equal.
            chart1.ChartAreas[0].Name = "Volt";
            chart1.ChartAreas[1].Name = "Impedance";
            chart1.ChartAreas[2].Name = "Current";
            chart1.ChartAreas[3].Name = "Temprature";
            // The last three areas form the combined view. AllVoCu plots voltage and current, and
            // AllImTe plots impedance and temperature. ALL2 gets no series and only shows the
            // impedance and temperature scales copied in RefreshCustomGrid.
            chart1.ChartAreas[4].Name = "AllVoCu";
            chart1.ChartAreas[5].Name = "AllImTe";
            chart1.ChartAreas[6].Name = "ALL2";
            seriesColor[0] = Color.FromArgb(190, 75, 72);
            seriesColor[1] = Color.FromArgb(65, 111, 166);
            seriesColor[2] = Color.FromArgb(152, 185, 84);
            seriesColor[3] = Color.FromArgb(110, 84, 141);

            // These are the same colors later given to the legend items, so each legend swatch
            // matches its line.
            chart1.Series["Volt"].Color = seriesColor[0];
            chart1.Series["Current"].Color = seriesColor[1];
            chart1.Series["Impedance"].Color = seriesColor[2];
            chart1.Series["Temprature"].Color = seriesColor[3];
            chart1.Series["Volt"].BorderWidth = 2;
            chart1.Series["Current"].BorderWidth = 2;
            chart1.Series["Impedance"].BorderWidth = 2;
            chart1.Series["Temprature"].BorderWidth = 2;

            // Puts each series in the renamed area of the same name. chart1_MouseDown sets these
            // same pairs again when the combined view is turned off.
            chart1.Series["Volt"].ChartArea = "Volt";
            chart1.Series["Current"].ChartArea = "Current";
            chart1.Series["Impedance"].ChartArea = "Impedance";
            chart1.Series["Temprature"].ChartArea = "Temprature";

            // The legend cells below name these images.
            chart1.Images.Add(new NamedImage("cancel_16", Properties.Resources.cancel_16));
            chart1.Images.Add(new NamedImage("check_16", Properties.Resources.check_16));
            chart1.Images.Add(new NamedImage("refresh_16", Properties.Resources.refresh_16));
            chart1.Images.Add(new NamedImage("save_16", Properties.Resources.save_16));
            chart1.Images.Add(new NamedImage("CameraIcon161", Properties.Resources.CameraIcon161));

            // One legend docked at the top, holding only custom items; the series are kept out of
            // it by IsVisibleInLegend = false in the designer. These items also act as the chart's
            // buttons, which chart1_MouseDown tells apart by item name.
            var legend = new Legend
                             {
                                 Alignment = StringAlignment.Center,
                                 BackColor = Color.Khaki.Blend(Color.Transparent, 60),
                                 BackSecondaryColor = Color.Khaki,
                                 BackGradientStyle = GradientStyle.HorizontalCenter,
                                 Docking = Docking.Top,
                                 Font = new Font("Trebuchet MS", 8, FontStyle.Bold),
                                 ForeColor = Color.Black,
                                 HeaderSeparator = LegendSeparatorStyle.Line,
                                 HeaderSeparatorColor = Color.FromArgb(64, 64, 64, 64),
                                 IsTextAutoFit = false,
                                 ItemColumnSeparator = LegendSeparatorStyle.Line,
                                 ItemColumnSeparatorColor = Color.FromArgb(64, 64, 64, 64),
                                 Name = "Default",
                                 TitleSeparatorColor = Color.FromArgb(64, 64, 64, 64),
                             };
            // Item 0 toggles the combined view. Its Cell1 image starts as cancel_16 because
            // allChart starts false, and chart1_MouseDown swaps it to check_16 while the combined
            // view is on.
            var itemAll = new LegendItem
                              {
                                  BorderColor = Color.White,
                                  BorderWidth = 2
                              };
            // Every item keeps its state icon in a cell named Cell1 and its text in Cell3.
            // SaveExcel and RunWorkerCompleted find cells by these names, while chart1_MouseDown
            // reaches the icon as Cells[0].
            var itemAllCell1 = new LegendCell
                                   {
                                       CellType = LegendCellType.Image,
                                       ImageTransparentColor = Color.Red,
                                       Name = @"Cell1",
                                       Image = @"cancel_16"
                                   };
            var itemAllCell3 = new LegendCell
                                   {
                                       Alignment = ContentAlignment.MiddleLeft,
                                       Name = @"Cell3",
                                       Text = Program.ResourceManager.GetString("STR_ALL_CHART")
                                   };
            itemAll.Cells.Add(itemAllCell1);
            itemAll.Cells.Add(itemAllCell3);
            itemAll.Name = @"VA";
            legend.CustomItems.Add(itemAll);

            // Items 1 to 4 are the quantity items. Each is named exactly like its series and its
            // area, which lets the final else branch of chart1_MouseDown look both up with
            // legendItem.Name.
            var itemVolt = new LegendItem
                               {
                                   BorderColor = Color.White,
                                   BorderWidth = 2
                               };
            var itemVoltCell1 = new LegendCell
                                    {
                                        CellType = LegendCellType.Image,
                                        ImageTransparentColor = Color.Red,
                                        Name = @"Cell1",
                                        Image = @"check_16"
                                    };
            // A SeriesSymbol cell draws a swatch in the item's Color, which is set to the matching
            // seriesColor below.
            var itemVoltCell2 = new LegendCell
                                    {
                                        CellType = LegendCellType.SeriesSymbol,
                                        Name = @"Cell2"
                                    };
            var itemVoltCell3 = new LegendCell
                                    {
                                        Alignment = ContentAlignment.MiddleLeft,
                                        Name = @"Cell3",
                                        Text = Program.ResourceManager.GetString("VOLTAGE")
                                    };
            itemVolt.Cells.Add(itemVoltCell1);
            itemVolt.Cells.Add(itemVoltCell2);
            itemVolt.Cells.Add(itemVoltCell3);
            itemVolt.Color = seriesColor[0];
            itemVolt.Name = @"Volt";
            legend.CustomItems.Add(itemVolt);

            var itemCurrent = new LegendItem
                                  {
                                      BorderColor = Color.White,
                                      BorderWidth = 2
                                  };
            var itemCurrentCell1 = new LegendCell
                                       {
                                           CellType = LegendCellType.Image,
                                           ImageTransparentColor = Color.Red,
                                           Name = @"Cell1",
                                           Image = @"check_16"
                                       };
            var itemCurrentCell2 = new LegendCell
                                       {
                                           CellType = LegendCellType.SeriesSymbol,
                                           Name = @"Cell2"
                                       };
            var itemCurrentCell3 = new LegendCell
                                       {
                                           Alignment = ContentAlignment.MiddleLeft,
                                           Name = @"Cell3",
                                           Text = Program.ResourceManager.GetString("CURRENT")
                                       };
            itemCurrent.Cells.Add(itemCurrentCell1);
            itemCurrent.Cells.Add(itemCurrentCell2);
            itemCurrent.Cells.Add(itemCurrentCell3);
            itemCurrent.Color = seriesColor[1];
            itemCurrent.Name = @"Current";
            legend.CustomItems.Add(itemCurrent);

            var itemImpedance = new LegendItem
                                    {
                                        BorderColor = Color.White,
                                        BorderWidth = 2
                                    };
            var itemImpedanceCell1 = new LegendCell
                                         {
                                             CellType = LegendCellType.Image,
                                             ImageTransparentColor = Color.Red,
                                             Name = @"Cell1",
                                             Image = @"check_16"
                                         };
            var itemImpedanceCell2 = new LegendCell
                                         {
                                             CellType = LegendCellType.SeriesSymbol,
                                             Name = @"Cell2"
                                         };
            var itemImpedanceCell3 = new LegendCell
                                         {
                                             Alignment = ContentAlignment.MiddleLeft,
                                             Name = @"Cell3",
                                             Text = Program.ResourceManager.GetString("IMPEDANCE")
                                         };
            itemImpedance.Cells.Add(itemImpedanceCell1);
            itemImpedance.Cells.Add(itemImpedanceCell2);
            itemImpedance.Cells.Add(itemImpedanceCell3);
            itemImpedance.Color = seriesColor[2];
            itemImpedance.Name = @"Impedance";
            legend.CustomItems.Add(itemImpedance);

            var itemTemprature = new LegendItem
                                     {
                                         BorderColor = Color.White,
                                         BorderWidth = 2
                                     };
            var itemTempratureCell1 = new LegendCell
                                          {
                                              CellType = LegendCellType.Image,
                                              ImageTransparentColor = Color.Red,
                                              Name = @"Cell1",
                                              Image = @"check_16"
                                          };
            var itemTempratureCell2 = new LegendCell
                                          {
                                              CellType = LegendCellType.SeriesSymbol,
                                              Name = @"Cell2"
                                          };
            var itemTempratureCell3 = new LegendCell
                                          {
                                              Alignment = ContentAlignment.MiddleLeft,
                                              Name = @"Cell3",
                                              Text = Program.ResourceManager.GetString("TEMPERATURE")
                                          };
            itemTemprature.Cells.Add(itemTempratureCell1);
            itemTemprature.Cells.Add(itemTempratureCell2);
            itemTemprature.Cells.Add(itemTempratureCell3);
            itemTemprature.Color = seriesColor[3];
            itemTemprature.Name = @"Temprature";
            legend.CustomItems.Add(itemTemprature);

            // Item 5, Reset. While an export runs, SaveExcel swaps its icon to cancel_16, and it
            // is set back to refresh_16 when the worker completes.
            var itemReset = new LegendItem
                                {
                                    BorderColor = Color.White,
                                    BorderWidth = 2
                                };
            var itemResetCell1 = new LegendCell
                                     {
                                         CellType = LegendCellType.Image,
                                         ImageTransparentColor = Color.Red,
                                         Name = @"Cell1",
                                         Image = @"refresh_16"
                                     };
            var itemResetCell3 = new LegendCell
                                     {
                                         Alignment = ContentAlignment.MiddleLeft,
                                         Name = @"Cell3",
                                         Text = Program.ResourceManager.GetString("RESTART")
                                     };
            itemReset.Cells.Add(itemResetCell1);
            itemReset.Cells.Add(itemResetCell3);
            itemReset.Name = @"Reset";
            legend.CustomItems.Add(itemReset);

            // Item 6, Save. While an export runs, its Cell3 text becomes the SAVE_CANCEL string,
            // and a second click cancels the export instead of starting one.
            var itemSave = new LegendItem
                               {
                                   BorderColor = Color.White,
                                   BorderWidth = 2
                               };
            var itemSaveCell1 = new LegendCell
                                    {
                                        CellType = LegendCellType.Image,
                                        ImageTransparentColor = Color.Red,
                                        Name = @"Cell1",
                                        Image = @"save_16"
                                    };
            var itemSaveCell3 = new LegendCell
                                    {
                                        Alignment = ContentAlignment.MiddleLeft,
                                        Name = @"Cell3",
                                        Text = Program.ResourceManager.GetString("SAVE")
                                    };
            itemSave.Cells.Add(itemSaveCell1);
            itemSave.Cells.Add(itemSaveCell3);
            itemSave.Name = @"Save";
            legend.CustomItems.Add(itemSave);

            // Item 7, Capture, hands chart1 to ChartPanel.CaptureChart. Its text is a fixed
            // string, not one taken from the resources.
            var itemCapture = new LegendItem
            {
                BorderColor = Color.White,
                BorderWidth = 2
            };
            var itemCaptureCell1 = new LegendCell
            {
                CellType = LegendCellType.Image,
                ImageTransparentColor = Color.Red,
                Name = @"Cell1",
                Image = @"CameraIcon161"
            };
            var itemCaptureCell3 = new LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft,
                Name = @"Cell3",
                Text = "Capture"
            };
            itemCapture.Cells.Add(itemCaptureCell1);
            itemCapture.Cells.Add(itemCaptureCell3);
            itemCapture.Name = @"Capture";
            legend.CustomItems.Add(itemCapture);

            // Added after Capture, so items 0 to 7 keep the indices SaveExcel relies on.
            var itemSetting = new LegendItem
            {
                BorderColor = Color.White,
                BorderWidth = 2
            };
            // Item 8, Setting, opens panel1 through ChartSetting. Nothing in this control changes
            // its icon.
            var itemSettingCell1 = new LegendCell
            {
                CellType = LegendCellType.Image,
                ImageTransparentColor = Color.Red,
                Name = @"Cell1",
                Image = @"check_16"
            };
            var itemSettingCell3 = new LegendCell
            {
                Alignment = ContentAlignment.MiddleLeft,
                Name = @"Cell3",
                Text = "Setting"
            };
            itemSetting.Cells.Add(itemSettingCell1);
            itemSetting.Cells.Add(itemSettingCell3);
            itemSetting.Name = @"Setting";
            legend.CustomItems.Add(itemSetting);

            // Items were added in an order that fixes their indices 0 to 8. SaveExcel and the
            // combined-view toggle address items by index, so inserting an item earlier would
            // shift the items they reach.
            chart1.Legends.Add(legend);

            // Styles the first six areas: the four single areas plus AllVoCu and AllImTe. ALL2, at
            // index 6, is outside this loop and gets its colors and layout further down.
            for (int n = 0; n < 6; n++)
            {
                chart1.ChartAreas[n].AxisX.ScrollBar.Enabled = false;
                chart1.ChartAreas[n].AxisY.ScrollBar.Enabled = false;
                chart1.ChartAreas[n].AxisY2.ScrollBar.Enabled = false;
                chart1.ChartAreas[n].AxisX.IsMarginVisible = false;
                // InnerPlotPosition is in percent of the area, so the plot spans 10 to 100 percent
                // across and the top 90 percent down. That leaves the left 10 and bottom 10
                // percent of each area outside the plot.
                chart1.ChartAreas[n].InnerPlotPosition.X = 10;
                chart1.ChartAreas[n].InnerPlotPosition.Y = 0;
                chart1.ChartAreas[n].InnerPlotPosition.Width = 90;
                chart1.ChartAreas[n].InnerPlotPosition.Height = 90;
                chart1.ChartAreas[n].AxisX.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX2.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY2.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX.MajorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY.MajorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX2.MajorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY2.MajorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX.MinorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY.MinorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX2.MinorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY2.MinorGrid.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX.MajorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY.MajorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX2.MajorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY2.MajorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX.MinorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY.MinorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisX2.MinorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AxisY2.MinorTickMark.LineColor = axisColor;
                chart1.ChartAreas[n].AlignmentOrientation = AreaAlignmentOrientations.All;
                chart1.ChartAreas[n].AxisX.LabelAutoFitMinFontSize = 8;
                chart1.ChartAreas[n].AxisX.LabelAutoFitMaxFontSize = 12;
                chart1.ChartAreas[n].AxisX2.LabelAutoFitMinFontSize = 8;
                chart1.ChartAreas[n].AxisX2.LabelAutoFitMaxFontSize = 12;
                chart1.ChartAreas[n].AxisY.LabelAutoFitMinFontSize = 8;
                chart1.ChartAreas[n].AxisY.LabelAutoFitMaxFontSize = 12;
                chart1.ChartAreas[n].AxisY2.LabelAutoFitMinFontSize = 8;
                chart1.ChartAreas[n].AxisY2.LabelAutoFitMaxFontSize = 12;
                chart1.ChartAreas[n].IsSameFontSizeForAllAxes = true;
                // X axis labels may only grow or shrink, while the three other axes may also
                // stagger and wrap their labels.
                chart1.ChartAreas[n].AxisX.LabelAutoFitStyle =
                    LabelAutoFitStyles.IncreaseFont
                    | LabelAutoFitStyles.DecreaseFont;
                chart1.ChartAreas[n].AxisX2.LabelAutoFitStyle =
                    LabelAutoFitStyles.IncreaseFont
                    | LabelAutoFitStyles.DecreaseFont
                    | LabelAutoFitStyles.StaggeredLabels
                    | LabelAutoFitStyles.WordWrap;
                chart1.ChartAreas[n].AxisY.LabelAutoFitStyle =
                    LabelAutoFitStyles.IncreaseFont
                    | LabelAutoFitStyles.DecreaseFont
                    | LabelAutoFitStyles.StaggeredLabels
                    | LabelAutoFitStyles.WordWrap;
                chart1.ChartAreas[n].AxisY2.LabelAutoFitStyle =
                    LabelAutoFitStyles.IncreaseFont
                    | LabelAutoFitStyles.DecreaseFont
                    | LabelAutoFitStyles.StaggeredLabels
                    | LabelAutoFitStyles.WordWrap;
                // Y axes scale to the data instead of starting at zero, so small changes around a
                // large value stay visible.
                chart1.ChartAreas[n].AxisY.IsStartedFromZero = false;
                chart1.ChartAreas[n].AxisY2.IsStartedFromZero = false;
                // Only the four single areas get a gradient, and its color comes from the series
                // whose name equals the area name. The combined areas are made transparent further
                // down.
                if (n < 4)
                {
                    chart1.ChartAreas[n].BackColor = Color.White;
                    chart1.ChartAreas[n].BackSecondaryColor = chart1.Series[chart1.ChartAreas[n].Name].Color.Blend(Color.White, 75);
                    chart1.ChartAreas[n].BackGradientStyle = GradientStyle.TopBottom;
                }
                chart1.ChartAreas[n].BorderColor = axisColor;
                chart1.ChartAreas[n].BorderDashStyle = ChartDashStyle.Solid;
                chart1.ChartAreas[n].BorderWidth = 1;
                chart1.ChartAreas[n].ShadowOffset = 2;
                // Each single area gets one strip line on its Y axis. With no Interval set, the
                // line is drawn once at IntervalOffset. RefreshCustomGrid sets that offset to the
                // running mean and reaches this line as StripLines[0].
                if (n < 4)
                {
                    var meanLine = new StripLine
                                {
                                    BorderColor = Color.FromArgb(252, 180, 65),
                                    BorderWidth = 2,
                                    Font = new Font("Trebuchet MS", 8.25F, FontStyle.Regular,
                                                    GraphicsUnit.Point, ((Byte)(0))),
                                    IntervalOffset = 0,
                                    Text = chart1.ChartAreas[n].Name + @" Mean",
                                    TextLineAlignment = StringAlignment.Far
                                };
                    chart1.ChartAreas[n].AxisY.StripLines.Add(meanLine);
                }
            }
            // AllVoCu and AllImTe share one position, so they lie on top of each other, and both
            // are transparent; ALL2 spans the full width. With inner plots at 10 to 90 percent of
            // each area, the overlaid plots run from 8 + 8.4 = 16.4 to 8 + 75.6 = 83.6 percent of
            // the chart width. ALL2's plot runs from 10 to 90, so its two Y axes sit outside the
            // voltage and current axes.
            chart1.ChartAreas["AllVoCu"].Position = new ElementPosition(8, 10, 84, 90);
            chart1.ChartAreas["AllImTe"].Position = new ElementPosition(8, 10, 84, 90);
            chart1.ChartAreas["ALL2"].Position = new ElementPosition(00, 10, 100, 90);
            chart1.ChartAreas["AllVoCu"].InnerPlotPosition.X = 10;
            chart1.ChartAreas["AllVoCu"].InnerPlotPosition.Y = 0;
            chart1.ChartAreas["AllVoCu"].InnerPlotPosition.Width = 80;
            chart1.ChartAreas["AllVoCu"].InnerPlotPosition.Height = 90;
            chart1.ChartAreas["AllImTe"].InnerPlotPosition.X = 10;
            chart1.ChartAreas["AllImTe"].InnerPlotPosition.Y = 0;
            chart1.ChartAreas["AllImTe"].InnerPlotPosition.Width = 80;
            chart1.ChartAreas["AllImTe"].InnerPlotPosition.Height = 90;
            chart1.ChartAreas["ALL2"].InnerPlotPosition.X = 10;
            chart1.ChartAreas["ALL2"].InnerPlotPosition.Y = 0;
            chart1.ChartAreas["ALL2"].InnerPlotPosition.Width = 80;
            chart1.ChartAreas["ALL2"].InnerPlotPosition.Height = 90;
            chart1.ChartAreas["AllVoCu"].BackColor = Color.Transparent;
            chart1.ChartAreas["AllImTe"].BackColor = Color.Transparent;
            chart1.ChartAreas["ALL2"].BackColor = Color.Transparent;
            // Only AllVoCu keeps its X axis line, grid, ticks and labels. AllImTe and ALL2 hide
            // theirs, so a single time axis shows under the overlay.
            chart1.ChartAreas["AllVoCu"].AxisX.LineWidth = 1;
            chart1.ChartAreas["AllVoCu"].AxisX.MajorGrid.Enabled = true;
            chart1.ChartAreas["AllVoCu"].AxisX.MajorTickMark.Enabled = true;
            chart1.ChartAreas["AllVoCu"].AxisX.LabelStyle.Enabled = true;
            chart1.ChartAreas["AllVoCu"].AxisY.MajorGrid.Enabled = false;
            chart1.ChartAreas["AllVoCu"].AxisY2.MajorGrid.Enabled = false;
            chart1.ChartAreas["AllVoCu"].BorderColor = Color.Transparent;
            chart1.ChartAreas["AllVoCu"].ShadowColor = Color.Transparent;
            chart1.ChartAreas["AllVoCu"].ShadowOffset = 0;
            chart1.ChartAreas["AllVoCu"].BorderWidth = 0;
            chart1.ChartAreas["AllVoCu"].AxisX2.LineWidth = 0;
            chart1.ChartAreas["AllVoCu"].AxisY2.LineWidth = 1;
            chart1.ChartAreas["AllVoCu"].AxisY.LineWidth = 1;
            chart1.ChartAreas["AllVoCu"].AxisY.Enabled = AxisEnabled.True;
            chart1.ChartAreas["AllVoCu"].AxisY2.Enabled = AxisEnabled.True;
            chart1.ChartAreas["AllImTe"].AxisX.LineWidth = 0;
            chart1.ChartAreas["AllImTe"].AxisX.MajorGrid.Enabled = false;
            chart1.ChartAreas["AllImTe"].AxisX.MajorTickMark.Enabled = false;
            chart1.ChartAreas["AllImTe"].AxisX.LabelStyle.Enabled = false;
            chart1.ChartAreas["AllImTe"].AxisY.MajorGrid.Enabled = false;
            chart1.ChartAreas["AllImTe"].AxisY2.MajorGrid.Enabled = false;
            chart1.ChartAreas["AllImTe"].BorderColor = Color.Transparent;
            chart1.ChartAreas["AllImTe"].ShadowColor = Color.Transparent;
            chart1.ChartAreas["AllImTe"].ShadowOffset = 0;
            chart1.ChartAreas["AllImTe"].BorderWidth = 0;
            chart1.ChartAreas["AllImTe"].AxisX2.LineWidth = 0;
            chart1.ChartAreas["AllImTe"].AxisY2.LineWidth = 1;
            chart1.ChartAreas["AllImTe"].AxisY.LineWidth = 1;
            chart1.ChartAreas["AllImTe"].AxisY.Enabled = AxisEnabled.True;
            chart1.ChartAreas["AllImTe"].AxisY2.Enabled = AxisEnabled.True;
            chart1.ChartAreas["ALL2"].AxisX.LineWidth = 0;
            chart1.ChartAreas["ALL2"].AxisX.MajorGrid.Enabled = false;
            chart1.ChartAreas["ALL2"].AxisX.MajorTickMark.Enabled = false;
            chart1.ChartAreas["ALL2"].AxisX.LabelStyle.Enabled = false;
            chart1.ChartAreas["ALL2"].AxisY.MajorGrid.Enabled = false;
            // ALL2 is not styled by the loop above, so its axis colors are set here.
            chart1.ChartAreas["ALL2"].AxisY.LineColor = Color.Gray;
            chart1.ChartAreas["ALL2"].AxisY.MajorGrid.LineColor = Color.Gray;
            chart1.ChartAreas["ALL2"].AxisY2.LineColor = Color.Gray;
            chart1.ChartAreas["ALL2"].AxisY2.MajorGrid.LineColor = Color.Gray;
            chart1.ChartAreas["ALL2"].AxisY2.MajorGrid.Enabled = false;
            chart1.ChartAreas["ALL2"].BorderColor = Color.Transparent;
            chart1.ChartAreas["ALL2"].ShadowColor = Color.Transparent;
            chart1.ChartAreas["ALL2"].ShadowOffset = 0;
            chart1.ChartAreas["ALL2"].BorderWidth = 0;
            chart1.ChartAreas["ALL2"].AxisX2.LineWidth = 0;
            chart1.ChartAreas["ALL2"].AxisY2.LineWidth = 1;
            chart1.ChartAreas["ALL2"].AxisY.LineWidth = 1;
            chart1.ChartAreas["ALL2"].AxisY.Enabled = AxisEnabled.True;
            chart1.ChartAreas["ALL2"].AxisY2.Enabled = AxisEnabled.True;
            // The combined view starts hidden, matching allChart = false; chart1_MouseDown
            // switches it on.
            chart1.ChartAreas["AllVoCu"].Visible = false;
            chart1.ChartAreas["AllImTe"].Visible = false;
            chart1.ChartAreas["ALL2"].Visible = false;
            chart1.ChartAreas["AllVoCu"].AxisY.Enabled = AxisEnabled.True;
            chart1.ChartAreas["AllVoCu"].AxisY2.Enabled = AxisEnabled.True;

            chart1.BorderlineColor = Color.FromArgb(26, 59, 105);
            chart1.BorderlineDashStyle = ChartDashStyle.Solid;
            chart1.BorderlineWidth = 1;
        }

        /// <summary>
        /// Seconds from graphStartTime to the last plotted reading, rounded to a whole number. It
        /// is used as the X value and as the end of the zoom bar range.
        /// </summary>
        private int graphLengthSecond;
        /// <summary>
        /// Time of the first reading taken while the chart was empty. Every X value is measured
        /// from it.
        /// </summary>
        private DateTime graphStartTime;
        /// <summary>
        /// Sums of every plotted value since the last reset. They are divided by the point count to
        /// get the means.
        /// </summary>
        private double voltTotal, currentTotal, impedanceTotal, tempratureTotal;
        /// <summary>
        /// Running means drawn by the strip lines in RefreshCustomGrid. ResetGraph sets them and
        /// the totals back to 0.
        /// </summary>
        private double voltMean, currentMean, impedanceMean, tempratureMean;

        /// <summary>
        /// True while the combined overlay view is shown. It decides which axes RefreshCustomGrid
        /// labels, and it blocks the single-series toggles.
        /// </summary>
        private bool allChart = false;

        /// <summary>
        /// Queues a reading without touching the chart; the timer plots it later.
        /// </summary>
        public void AddPoint(MeterData val)
        {
            // The time origin is taken from the first reading while the chart has no points and
            // none is queued, which includes right after ResetGraph. The zoom bar is also reset
            // then, so elapsed seconds start again from 0.
            if (chart1.Series[0].Points.Count == 0 && buffer.Count == 0)
            {
                graphStartTime = val.Time;
                zoomBar1.StartValue = 0;
                zoomBar1.EndValue = 0;
                zoomBar1.ViewStartValue = 0;
                zoomBar1.ViewEndValue = 0;
            }
            // Readings are appended at the end and the tick takes index 0, so they are plotted in
            // arrival order.
            buffer.Add(val);
        }

        /// <summary>
        /// Keeps the settings panel and the save-progress panel centered whenever the control
        /// resizes. At the design size of 766 by 490, panel2 (359 by 39) lands at left (766 - 359)
        /// / 2 = 203 and top (490 - 39) / 2 = 225, with integer division dropping the half.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            panel2.Left = (Width - panel2.Width) / 2;
            panel2.Top = (Height - panel2.Height) / 2;
            panel1.Left = (Width - panel1.Width) / 2;
            panel1.Top = (Height - panel1.Height) / 2; 
            base.OnResize(e);
        }

        /// <summary>
        /// Refreshes axis labels and mean lines after each plotted point and after each legend
        /// click. In combined mode it labels the voltage and current axes of AllVoCu. It then
        /// copies AllImTe's impedance and temperature scale, whose own Y axes are off in that mode,
        /// onto ALL2's axes and labels those. Otherwise it labels the four single areas.
        /// </summary>
        private void RefreshCustomGrid()
        {
            if (allChart)
            {
                ChartUtil.GetValueLabel(chart1.ChartAreas["AllVoCu"].AxisY, Unit.UnitType.Volt);
                ChartUtil.GetValueLabel(chart1.ChartAreas["AllVoCu"].AxisY2, Unit.UnitType.Ampere);
                // Copying Minimum and Maximum gives ALL2's axes the range AllImTe holds, since
                // ALL2 has no series of its own to scale from.
                var impedanceAxis = chart1.ChartAreas["ALL2"].AxisY;
                impedanceAxis.Minimum = chart1.ChartAreas["AllImTe"].AxisY.Minimum;
                impedanceAxis.Maximum = chart1.ChartAreas["AllImTe"].AxisY.Maximum;
                ChartUtil.GetValueLabel(impedanceAxis, Unit.UnitType.Impedance);
                var temperatureAxis = chart1.ChartAreas["ALL2"].AxisY2;
                temperatureAxis.Minimum = chart1.ChartAreas["AllImTe"].AxisY2.Minimum;
                temperatureAxis.Maximum = chart1.ChartAreas["AllImTe"].AxisY2.Maximum;
                ChartUtil.GetValueLabel(temperatureAxis, Unit.UnitType.Celsius);
            }
            else
            {
                ChartUtil.GetValueLabel(chart1.ChartAreas["Volt"].AxisY, Unit.UnitType.Volt);
                ChartUtil.GetValueLabel(chart1.ChartAreas["Current"].AxisY, Unit.UnitType.Ampere);
                ChartUtil.GetValueLabel(chart1.ChartAreas["Impedance"].AxisY, Unit.UnitType.Impedance);
                ChartUtil.GetValueLabel(chart1.ChartAreas["Temprature"].AxisY, Unit.UnitType.Celsius);
            }
            // Every area's X axis is relabelled for its current view, from ScaleView.ViewMinimum
            // to ViewMaximum in elapsed seconds.
            foreach (ChartArea ar in chart1.ChartAreas)
            {
                ChartUtil.GetElapseTimeLabel(ar.AxisX.ScaleView.ViewMinimum, ar.AxisX.ScaleView.ViewMaximum, ar.AxisX);
            }

            // The mean lines are updated in every mode, even while their areas are hidden, so they
            // are current when the single view returns.
            chart1.ChartAreas["Volt"].AxisY.StripLines[0].IntervalOffset = voltMean;
            chart1.ChartAreas["Current"].AxisY.StripLines[0].IntervalOffset = currentMean;
            chart1.ChartAreas["Impedance"].AxisY.StripLines[0].IntervalOffset = impedanceMean;
            chart1.ChartAreas["Temprature"].AxisY.StripLines[0].IntervalOffset = tempratureMean;
        }

        /// <summary>
        /// Keeps every area's X view in step with the zoom bar after a point at the given second is
        /// added. In follow mode it first moves the view to the last viewLastSeconds. At second 25
        /// with 10 s the view becomes 15 to 25; at second 7 it becomes 0 to 7, because the start is
        /// held at 0. A view spanning the whole range stays whole and grows, while a view the user
        /// narrowed stays put as the range end grows.
        /// </summary>
        private void ReCalcuZoom(int second)
        {
            foreach (ChartArea ar in chart1.ChartAreas)
            {
                // Axis scales are recomputed so the new point is inside them before zooming.
                ar.RecalculateAxesScale();
            }
            if (viewLast)
            {
                zoomBar1.ViewEndValue = second;
                if (second -viewLastSeconds > 0)
                {
                    zoomBar1.ViewStartValue = second - viewLastSeconds;
                }
                else
                {
                    zoomBar1.ViewStartValue = 0;
                }
            }
            // The view covers the full range when both of its ends equal the range ends. Only then
            // does the view end move to the new second.
            if (zoomBar1.EndValue == zoomBar1.ViewEndValue && zoomBar1.StartValue == zoomBar1.ViewStartValue)
            {
                zoomBar1.EndValue = second;
                zoomBar1.ViewEndValue = second;
            }
            else
            {
                zoomBar1.EndValue = second;
            }
            zoomBar1.Invalidate();
            // A view spanning 1 second or less is not applied, so the first points, for example a
            // range of 0 to 1, leave the areas unzoomed.
            if (zoomBar1.ViewEndValue - zoomBar1.ViewStartValue > 1)
            {
                // Zooming every area to the same interval keeps the time axes of all seven areas
                // aligned, whether they are visible or not.
                foreach (ChartArea ca in chart1.ChartAreas)
                {
                    ca.AxisX.ScaleView.Zoom(zoomBar1.ViewStartValue, zoomBar1.ViewEndValue);
                }
            }
        }

        private void pointAddTestTimer_Tick(object sender, EventArgs e)
        {
        }

        private void pointAddTimer_Tick(object sender, EventArgs e)
        {
            // One buffered reading is plotted per tick, so the timer interval limits how fast the
            // chart can catch up. While the mouse is over the zoom bar nothing is plotted, so the
            // view does not move under the user, nor while an export reads the points. Readings
            // keep queuing in buffer meanwhile.
            if (buffer.Count> 0 && !zoomBar1.MouseIn && !backgroundWorker1.IsBusy)
            {
                var val = buffer[0];
                // Each reading field is turned into a number with ValueToFloat before plotting and
                // summing.
                var impedance = val.impedance.ValueToFloat();
                var volt = val.volt.ValueToFloat();
                var current = val.current.ValueToFloat();
                var temprature = val.temp.ValueToFloat();
                

                // Convert.ToInt32 rounds the elapsed seconds to the nearest whole second. A
                // reading 12.6 s after graphStartTime gets X = 13, and readings at 12.1 s and 12.4
                // s would both get X = 12.
                graphLengthSecond = Convert.ToInt32(val.Time.Subtract(graphStartTime).TotalSeconds);

                // Each point keeps its reading's DateTime in Tag, and backgroundWorker1_DoWork
                // writes that value as the Time column.
                chart1.Series["Volt"].Points.AddXY(graphLengthSecond, volt);
                chart1.Series["Volt"].Points[chart1.Series["Volt"].Points.Count - 1].Tag = val.Time;
                chart1.Series["Current"].Points.AddXY(graphLengthSecond, current);
                chart1.Series["Current"].Points[chart1.Series["Current"].Points.Count - 1].Tag = val.Time;
                chart1.Series["Impedance"].Points.AddXY(graphLengthSecond, impedance);
                chart1.Series["Impedance"].Points[chart1.Series["Impedance"].Points.Count - 1].Tag = val.Time;
                chart1.Series["Temprature"].Points.AddXY(graphLengthSecond, temprature);
                chart1.Series["Temprature"].Points[chart1.Series["Temprature"].Points.Count - 1].Tag = val.Time;

                voltTotal += volt;
                currentTotal += current;
                impedanceTotal += impedance;
                tempratureTotal += temprature;

                // The mean divides each running total by the number of plotted readings, so a
                // pause in the readings (a transfer stops them) does not lower it. For example,
                // 12.0, 12.2 and 12.4 V give 36.6 / 3 = 12.2 V.
                voltMean = voltTotal/ chart1.Series["Volt"].Points.Count;
                // All four series gain one point per tick, so the Volt count serves for every
                // mean.
                currentMean = currentTotal / chart1.Series["Volt"].Points.Count; 
                impedanceMean = impedanceTotal / chart1.Series["Volt"].Points.Count; 
                tempratureMean = tempratureTotal / chart1.Series["Volt"].Points.Count;

                //리스트 앞쪽에서 지우는 것이 배열의 인덱스를 수정해야 하기 때문에 시간소요 문제가 발생할 수 있으나
                //삽입의 경우에도 뒤로 미는 경우에는 큰 차이가 없다고 판단되어 이걸 선택함
                buffer.RemoveAt(0);

                // The zoom is recalculated before the labels, so RefreshCustomGrid labels the X
                // axes for the new view.
                ReCalcuZoom(graphLengthSecond);
                RefreshCustomGrid();
            }
        }

        /// <summary>
        /// Acts only on clicks that hit a legend item and dispatches on the item's name. Every such
        /// click ends with RefreshCustomGrid and a redraw.
        /// </summary>
        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            HitTestResult result = chart1.HitTest(e.X, e.Y);
            if (result != null && result.Object != null && result.Object is LegendItem)
            {
                LegendItem legendItem = (LegendItem)result.Object;
                if (legendItem.Name == "Reset")
                {
                    ResetGraph();
                }
                else if (legendItem.Name == "Capture")
                {
                    ChartPanel.CaptureChart("Live_Chart_",chart1);
                }
                else if (legendItem.Name == "Save")
                {
                    SaveExcel();
                }
                else if (legendItem.Name == "Setting")
                {
                    ChartSetting();
                }
                else if (legendItem.Name == "VA")
                {
                    // Flips between the four separate areas and the combined overlay.
                    allChart = !allChart;
                    if (!allChart)
                    {
                        // Leaving combined mode puts each series back in its own area on the
                        // primary axis and shows the single areas again. The series are still
                        // enabled from when combined mode was entered.
                        chart1.Legends[0].CustomItems[0].Cells[0].Image = "cancel_16";
                        chart1.Series["Volt"].ChartArea = "Volt";
                        chart1.Series["Volt"].YAxisType = AxisType.Primary;
                        chart1.Series["Current"].ChartArea = "Current";
                        chart1.Series["Current"].YAxisType = AxisType.Primary;
                        chart1.Series["Impedance"].ChartArea = "Impedance";
                        chart1.Series["Impedance"].YAxisType = AxisType.Primary;
                        chart1.Series["Temprature"].ChartArea = "Temprature";
                        chart1.Series["Temprature"].YAxisType = AxisType.Primary;
                        
                        chart1.ChartAreas["Volt"].Visible = true;
                        chart1.ChartAreas["Current"].Visible = true;
                        chart1.ChartAreas["Impedance"].Visible = true;
                        chart1.ChartAreas["Temprature"].Visible = true;
                        chart1.ChartAreas["AllVoCu"].Visible = false;
                        chart1.ChartAreas["AllImTe"].Visible = false;
                        chart1.ChartAreas["ALL2"].Visible = false;
                        
                    }
                    else
                    {
                        // Entering combined mode re-enables every series and sets the icons of
                        // items 1 to 4 to check_16, so a series hidden in single mode shows again.
                        // Those items do nothing while allChart is true.
                        chart1.Legends[0].CustomItems[0].Cells[0].Image = "check_16";

                        chart1.ChartAreas["Volt"].Visible = true;
                        chart1.Legends[0].CustomItems[1].Cells[0].Image = "check_16";
                        chart1.Series["Volt"].Enabled = true;
                        chart1.ChartAreas["Current"].Visible = true;
                        chart1.Legends[0].CustomItems[2].Cells[0].Image = "check_16";
                        chart1.Series["Current"].Enabled = true;
                        chart1.ChartAreas["Impedance"].Visible = true;
                        chart1.Legends[0].CustomItems[3].Cells[0].Image = "check_16";
                        chart1.Series["Impedance"].Enabled = true;
                        chart1.ChartAreas["Temprature"].Visible = true;
                        chart1.Legends[0].CustomItems[4].Cells[0].Image = "check_16";
                        chart1.Series["Temprature"].Enabled = true;

                        // In the two overlaid areas, impedance and voltage use the primary axes
                        // and temperature and current the secondary ones. AllImTe's Y axes are
                        // then switched off and ALL2's axes show that scale instead.
                        chart1.Series["Impedance"].ChartArea = "AllImTe";
                        chart1.Series["Impedance"].YAxisType = AxisType.Primary;
                        chart1.Series["Temprature"].ChartArea = "AllImTe";
                        chart1.Series["Temprature"].YAxisType = AxisType.Secondary;
                        chart1.Series["Volt"].ChartArea = "AllVoCu";
                        chart1.Series["Volt"].YAxisType = AxisType.Primary;
                        chart1.Series["Current"].ChartArea = "AllVoCu";
                        chart1.Series["Current"].YAxisType = AxisType.Secondary;

                        chart1.ChartAreas["AllVoCu"].AxisY.Enabled = AxisEnabled.True;
                        chart1.ChartAreas["AllVoCu"].AxisY2.Enabled = AxisEnabled.True;
                        chart1.ChartAreas["AllImTe"].AxisY.Enabled = AxisEnabled.False;
                        chart1.ChartAreas["AllImTe"].AxisY2.Enabled = AxisEnabled.False;
                        chart1.ChartAreas["ALL2"].AxisY.Enabled = AxisEnabled.True;
                        chart1.ChartAreas["ALL2"].AxisY2.Enabled = AxisEnabled.True;

                        chart1.ChartAreas["AllVoCu"].Visible = true;
                        chart1.ChartAreas["AllImTe"].Visible = true;
                        chart1.ChartAreas["ALL2"].Visible = true;
                        chart1.ChartAreas["Volt"].Visible = false;
                        chart1.ChartAreas["Current"].Visible = false;
                        chart1.ChartAreas["Impedance"].Visible = false;
                        chart1.ChartAreas["Temprature"].Visible = false;
                    }
                    }
                else
                {
                    // Reached only for the four quantity items, whose names are also area and
                    // series names.
                    var area = chart1.ChartAreas[legendItem.Name];
                    var series = chart1.Series[legendItem.Name];
                    if (series != null && !allChart)
                    {
                        // Area visibility and series Enabled flip together, and the icon follows
                        // Enabled: a shown series gets cancel_16 and is disabled, while a hidden
                        // one gets check_16 and is enabled.
                        area.Visible = !area.Visible;
                        if (!series.Enabled)
                        {
                            legendItem.Cells[0].Image = "check_16";
                            series.Enabled = true;
                        }
                        else
                        {
                            legendItem.Cells[0].Image = "cancel_16";
                            series.Enabled = false;
                        }
                    }
                }
                RefreshCustomGrid();
                chart1.Invalidate();
            }
        }

        /// <summary>
        /// Clears every series, the queue, the totals and the means after the user confirms. It
        /// refuses while an export runs, because the export reads the series points on the worker
        /// thread. The origin and zoom bar are not touched here; the next reading through AddPoint
        /// finds the chart and buffer empty and resets both.
        /// </summary>
        private void ResetGraph()
        {
            if (backgroundWorker1.IsBusy)
            {
                MessageBox.Show(Program.ResourceManager.GetString("MSG_FAIL_INIT_IN_SAVING"));
                return;
            }
            if (MessageBox.Show("Do you want to RESET the log?", "Warning", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                return;
            }
            graphLengthSecond = 0;
            foreach (Series sr in chart1.Series)
            {
                sr.Points.Clear();
            }
            buffer.Clear();
            voltMean = 0;
            voltTotal = 0;
            currentMean = 0;
            currentTotal = 0;
            impedanceMean = 0;
            impedanceTotal = 0;
            tempratureMean = 0;
            tempratureTotal = 0;
        }

        /// <summary>
        /// Shows panel1, which SettingPannelClose hides again. It is refused while an export runs.
        /// </summary>
        private void ChartSetting()
        {
            if (backgroundWorker1.IsBusy)
            {
                MessageBox.Show(Program.ResourceManager.GetString("MSG_FAIL_SETTING_IN_SAVING"));
                return;
            }
            panel1.Visible = true;
        }

        /// <summary>
        /// Only sets the flag; the change takes effect at the next plotted reading through
        /// ReCalcuZoom.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as CheckBox).CheckState == CheckState.Checked)
            {
                viewLast = true;
            }
            else
            {
                viewLast = false;
            }
        }

        /// <summary>
        /// Maps the combo index to the seconds in its text, from "10s" = 10 up to "1h" = 3600. Any
        /// other index, including -1 when nothing is selected, falls back to 10. Like checkBox2,
        /// the change takes effect at the next plotted reading.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = (sender as ComboBox).SelectedIndex;
            if (index == 0)
            {
                viewLastSeconds = 10;
            }
            else if (index == 1)
            {
                viewLastSeconds = 20;
            }
            else if (index == 2)
            {
                viewLastSeconds = 30;
            }
            else if (index == 3)
            {
                viewLastSeconds = 60;
            }
            else if (index == 4)
            {
                viewLastSeconds = 120;
            }
            else if (index == 5)
            {
                viewLastSeconds = 300;
            }
            else if (index == 6)
            {
                viewLastSeconds = 600;
            }
            else if (index == 7)
            {
                viewLastSeconds = 1200;
            }
            else if (index == 8)
            {
                viewLastSeconds = 1800;
            }
            else if (index == 9)
            {
                viewLastSeconds = 3600;
            }
            else
            {
                viewLastSeconds = 10;
            }
        }

        /// <summary>
        /// Export target chosen in SaveExcel and read by backgroundWorker1_DoWork, so it has to be
        /// set before RunWorkerAsync.
        /// </summary>
        private string savePath;

        /// <summary>
        /// Starts an export when none is running and cancels the running one otherwise, so the Save
        /// item works as a toggle. Before starting, it asks for a file name and deletes any
        /// existing file of that name. It then shows the progress panel and changes the Save and
        /// Reset items to show an export is under way.
        /// </summary>
        private void SaveExcel()
        {
            if (!backgroundWorker1.IsBusy)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                // The default name is LOG_, then the current date and time as yyMMdd_HHmmss, then
                // .xls.
                sfd.FileName = DateTime.Now.ToString("LOG_yyMMdd_HHmmss") + ".xls";
                sfd.Filter = "Excel files (*.xls)|*.xls";
                sfd.FilterIndex = 2;
                sfd.RestoreDirectory = true;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    savePath = sfd.FileName;
                    try
                    {
                        // An old file of the same name is removed, so the worker starts without a
                        // file at that path. File.Delete does not throw when the file does not
                        // exist. Any error it does raise stops the export, with a message only for
                        // a missing folder or a file in use.
                        File.Delete(savePath);
                    }
                    catch (ArgumentNullException)
                    {
                        return;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        MessageBox.Show(Program.ResourceManager.GetString("MSG_FAIL_NO_PATH"));
                        return;
                    }
                    catch (IOException)
                    {
                        MessageBox.Show(Program.ResourceManager.GetString("MSG_FAIL_FILE_INUSE"));
                        return;
                    }
                    catch (NotSupportedException)
                    {
                        return;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                panel2.Visible = false;
                panel2.Visible = true;
                // Progress starts again from 0 for each export.
                progressBar1.Value = 0;
                // Items 6 and 5 are Save and Reset, by the order in which ChartInitialize added
                // them.
                chart1.Legends["Default"].CustomItems[6].Cells["Cell3"].Text = Program.ResourceManager.GetString("SAVE_CANCEL");
                chart1.Legends["Default"].CustomItems[5].Cells["Cell1"].Image = "cancel_16";
                backgroundWorker1.RunWorkerAsync();
            }
            else
            {
                // CancelAsync only sets CancellationPending; the worker checks it before writing
                // each row.
                backgroundWorker1.CancelAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread and opens an OLE DB connection to the chosen file with the Jet
        /// provider. It creates the LOG table and inserts one row per point of series 0, reading
        /// the point at the same index from each of the four series. Points are not added or
        /// cleared meanwhile, because the timer and ResetGraph both check IsBusy.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            backgroundWorker1.ReportProgress(0);
            OleDbConnection excelConn = null;
            try
            {
                // The data source is savePath with its last four characters removed, so LOG_x.xls
                // becomes LOG_x. This needs a name ending in a four-character extension such as
                // the .xls the dialog suggests.
                excelConn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + savePath.Remove(savePath.Length-4,4) + ";Extended Properties=Excel 8.0");
                excelConn.Open();
                // Column names follow the language setting: Korean headers for ko-KR and English
                // ones otherwise. The column types are the same in both.
                string dbSchema = (string) Program.setting[@"Language"] == @"ko-KR"
                                      ? @"CREATE TABLE LOG(시간 DATETIME, 전압 DOUBLE, 전류 DOUBLE, 임피던스 DOUBLE, 온도 DOUBLE)"
                                      : @"CREATE TABLE LOG(Time_ DATETIME, Voltage DOUBLE, Current_ DOUBLE, Impedance DOUBLE, Temprature DOUBLE)";
                var cc = new OleDbCommand(dbSchema, excelConn);
                cc.ExecuteNonQuery();
                // Series 0 sets the row count. The other three series hold the same number of
                // points, since every tick adds one point to each.
                for (int n = 0; n < chart1.Series[0].Points.Count; n++)
                {
                    // On cancel, the connection is closed and the partial file deleted before
                    // leaving the loop. The Close after the loop then runs on an already closed
                    // connection, which OleDbConnection allows.
                    if (backgroundWorker1.CancellationPending)
                    {
                        backgroundWorker1.ReportProgress(0);
                        excelConn.Close();
                        if (File.Exists(savePath))
                        {
                            File.Delete(savePath);
                        }
                        break;
                    }
                    // OLE DB binds ? placeholders by position, so the parameters must be added in
                    // column order; their names play no part in binding.
                    cc = new OleDbCommand(@"INSERT INTO LOG VALUES(?, ?, ?, ?, ?)", excelConn);
                    // A point without a Tag is written as a null time.
                    cc.Parameters.Add(@"Time", OleDbType.Date).Value = chart1.Series[0].Points[n].Tag ?? DBNull.Value;
                    cc.Parameters.Add(@"Voltage", OleDbType.Double).Value = chart1.Series[0].Points[n].YValues[0];
                    cc.Parameters.Add(@"Current", OleDbType.Double).Value = chart1.Series[1].Points[n].YValues[0];
                    cc.Parameters.Add(@"Impedance", OleDbType.Double).Value = chart1.Series[2].Points[n].YValues[0];
                    cc.Parameters.Add(@"Temprature", OleDbType.Double).Value = chart1.Series[3].Points[n].YValues[0];
                    cc.ExecuteNonQuery();
                    // Percent done: row 50 of 200 gives 50 * 100 / 200.0 = 25. The count is
                    // converted to double, so the division keeps its fraction until
                    // Convert.ToInt32 rounds it.
                    backgroundWorker1.ReportProgress(Convert.ToInt32(n * 100 / Convert.ToDouble(chart1.Series[0].Points.Count)));
                }
                // Reached both after the last row and after a cancel; Dispose releases the
                // connection either way.
                excelConn.Close();
                excelConn.Dispose();
            }
            catch (Exception ex)
            {
                // Any export error is written to the console, the connection is released, and
                // the error is handed on to RunWorkerCompleted, which shows it.
                Console.WriteLine(ex);
                if (excelConn != null) excelConn.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs on the UI thread that started the worker and moves the bar to the reported percent.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restores the Save text and the Reset icon that SaveExcel changed, whether the export
            // finished, failed or was cancelled.
            panel2.Visible = false;
            // An exception rethrown in DoWork arrives here as e.Error, and only its message is
            // shown.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            chart1.Legends["Default"].CustomItems[6].Cells["Cell3"].Text = Program.ResourceManager.GetString("SAVE");
            chart1.Legends["Default"].CustomItems[5].Cells["Cell1"].Image = "refresh_16";
        }

        /// <summary>
        /// 3D mode turns on 3D for every area and switches every series to Area charts. Turning it
        /// off returns them all to FastLine, the type the designer sets.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as CheckBox).Checked)
            {
                foreach (ChartArea arr in chart1.ChartAreas)
                {
                    arr.Area3DStyle.Enable3D = true;
                }
                foreach (Series sr in (chart1.Series))
                {
                    sr.ChartType = SeriesChartType.Area;
                }
            }
            else
            {
                foreach (ChartArea arr in chart1.ChartAreas)
                {
                    arr.Area3DStyle.Enable3D = false;
                }
                foreach (Series sr in (chart1.Series))
                {
                    sr.ChartType = SeriesChartType.FastLine;
                }
            }
        }

        /// <summary>
        /// Handler of the Ok button on panel1.
        /// </summary>
        private void SettingPannelClose(object sender, EventArgs e)
        {
            panel1.Visible = false;
        }
    }
}
