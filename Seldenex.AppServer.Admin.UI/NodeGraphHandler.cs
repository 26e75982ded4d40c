/*
 * Draws a 700×300 PNG chart of the monitor's dynamic samples for the application server chosen by
 * Tools.GetApplicationServer and writes it to the response. ProcessRequest stores the samples and
 * the plot surface in fields, adds one line per CPU plus one for free physical memory through
 * AddSamples, then renders. AddSamples relies on SamplesToArray reading the dynamicSamples field,
 * so both only work after ProcessRequest has set it.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using NPlot;
using System.Collections;
using Seldenex.AppServer.SysInfo;

namespace Seldenex.AppServer.Admin.UI
{
	public class NodeGraphHandler : IHttpHandler, IRequiresSessionState
	{
        /// <summary>
        /// Gets a value indicating whether an page can be recycled and used by another request.
        /// </summary>
		public bool IsReusable 
		{
			// Each request gets a new handler instance, so the per-request fields below are never
			// shared between requests.
			get{ return false; }
		}
		
		protected PlotSurface2D surface;
        private Sample[] dynamicSamples;

		public void ProcessRequest (HttpContext context)
		{
            ApplicationServer server = Tools.GetApplicationServer();
            dynamicSamples = server.GetMonitorDynamicSamples();
            // With no samples, nothing is written to the response.
            if (dynamicSamples == null) return;
            Rectangle imageSize = new Rectangle( 0, 0, 700, 300 );
            surface = new PlotSurface2D();
            surface.SmoothingMode = SmoothingMode.HighQuality;
            surface.Legend = new Legend();
            surface.Legend.Font = new Font("Arial", 8);
        
            // determine highest CPU processor in infos
            int processors = 0;
            // Only the first sample is scanned, so CPU indexes that first appear in later samples
            // get no line.
            foreach(SampleEntry entry in dynamicSamples[0].Items)
            {
                if (entry.Category.StartsWith("CPU"))
                {
                    // The text after "CPU" is the processor index, e.g. "CPU3" gives 3.
                    int proc = int.Parse(entry.Category.Substring(3));
                    if (proc > processors) processors = proc;
                }
            }
        
            //assign them each a color
            System.Drawing.Color[] processorColors = { 
                                                         Color.Blue,
                                                         Color.Purple,
                                                         Color.Red,
                                                         Color.Brown,
                                                         Color.Gray,
                                                         Color.Yellow };

            // The loop is inclusive, so a highest index of 1 draws CPU0 and CPU1; colours repeat
            // after six CPUs.
            for (int cpu = 0; cpu <= processors; cpu++)
            {
                AddSamples("CPU" + cpu, "LoadPercentage", surface, processorColors[cpu % processorColors.Length],1);
            }

            //make sure the cpu load graph's whole range will be displayed
            if (surface.YAxis1.WorldMax < 100)
            {
                // Load is a percentage, so the Y axis always reaches at least 100 even when every
                // core is nearly idle.
                surface.YAxis1.WorldMax = 100;
            }

            if (surface.XAxis1.WorldMax < 300)
            {
                // X values step by 10 per sample, so 300 gives room for 30 samples.
                surface.XAxis1.WorldMax = 300;
            }
        
            // A null category matches the entry in any category. Dividing by 10000 scales memory
            // onto the same axis as the CPU percentages, e.g. "523400" plots as 52.34.
            AddSamples(null, "FreePhysicalMemory", surface, Color.Green,10000);

            Bitmap image = new Bitmap(imageSize.Width,imageSize.Height);
            
            Graphics g = Graphics.FromImage( image );
            surface.Draw( g, imageSize );

            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            context.Response.ContentType = "image/png";
            context.Response.BinaryWrite(ms.ToArray());
            g.Dispose();
            image.Dispose();
            surface.Legend.Font.Dispose();
        }

        /// <summary>
        /// Builds parallel X/Y arrays from every matching entry across all samples in order. X is a
        /// synthetic time that advances by 10 per match, so three matches give 0, 10, 20.
        /// </summary>
        private void SamplesToArray(string Category, string SampleName, out double[] x, out double[] y, int Factor)
        {
            ArrayList xvals = new ArrayList();
            ArrayList yvals = new ArrayList();
            double time = 0;

            foreach (Sample s in dynamicSamples)
            {
                foreach (SampleEntry entry in s.Items)
                {
                    if (entry.Name == SampleName)
                    {
                        if (entry.Category == Category || Category == null)
                        {
                            xvals.Add(time);
                            yvals.Add(double.Parse(entry.Value) / Factor);
                            // Time advances per matching entry, not per sample, so several matches
                            // within one sample each get their own X step.
                            time += 10;
                        }
                    }
                }
            }

            x = (double[])xvals.ToArray(typeof(double));
            y = (double[])yvals.ToArray(typeof(double));
        }

        public void AddSamples(string Category, string SampleName, IPlotSurface2D surface, System.Drawing.Color lineColor, int Factor)
        {
            double[] x, y;
            SamplesToArray(Category, SampleName, out x, out y, Factor);

            LinePlot plot = new LinePlot();
            plot.AbscissaData = x;
            plot.OrdinateData = y;

            // Without a category, the legend shows the sample name instead.
            if (Category == null)
            {
                plot.Label = SampleName;
            }
            else
            {
                plot.Label = Category;
            }

            plot.Color = lineColor;
            plot.ShowInLegend = true;
            
            surface.Add(plot);
        }
    }
}
