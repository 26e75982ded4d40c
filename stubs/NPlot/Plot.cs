// Stand-in for NPlot, which no registry serves: a plot surface that draws line plots on two
// axes, with a legend, through System.Drawing; only the members that the node graph calls.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NPlot
{
	public interface IPlotSurface2D
	{
		void Add(LinePlot plot);
	}

	/// <summary>
	/// An axis from 0 to WorldMax; adding data extends WorldMax to fit it.
	/// </summary>
	public class Axis
	{
		/// <summary>
		/// This stub's axis keeps only WorldMax and always starts at 0; NPlot's Axis also has
		/// WorldMin, so values below zero fall outside the drawn area here.
		/// </summary>
		private double _WorldMax;

		public double WorldMax
		{
			get { return _WorldMax; }
			set { _WorldMax = value; }
		}
	}

	public class Legend
	{
		private Font _Font = new Font(FontFamily.GenericSansSerif, 8);

		public Font Font
		{
			get { return _Font; }
			set { _Font = value; }
		}
	}

	/// <summary>
	/// A line through the points (AbscissaData[i], OrdinateData[i]), both double[].
	/// </summary>
	public class LinePlot
	{
		public object AbscissaData;
		public object OrdinateData;
		public string Label;
		public Color Color = Color.Black;
		public bool ShowInLegend;
	}

	public class PlotSurface2D : IPlotSurface2D
	{
		const int Margin = 40;

		private ArrayList _Plots = new ArrayList();
		private Axis _XAxis1 = new Axis();
		private Axis _YAxis1 = new Axis();

		public SmoothingMode SmoothingMode = SmoothingMode.None;
		public Legend Legend;

		public Axis XAxis1
		{
			get { return _XAxis1; }
		}

		public Axis YAxis1
		{
			get { return _YAxis1; }
		}

		public void Add(LinePlot plot)
		{
			_Plots.Add(plot);
			foreach (double x in (double[])plot.AbscissaData)
				_XAxis1.WorldMax = Math.Max(_XAxis1.WorldMax, x);
			foreach (double y in (double[])plot.OrdinateData)
				_YAxis1.WorldMax = Math.Max(_YAxis1.WorldMax, y);
		}

		public void Draw(Graphics g, Rectangle bounds)
		{
			g.SmoothingMode = SmoothingMode;
			g.FillRectangle(Brushes.White, bounds);
			Rectangle area = new Rectangle(bounds.X + Margin, bounds.Y + Margin / 2, bounds.Width - 2 * Margin, bounds.Height - 2 * Margin);
			Font font = Legend != null ? Legend.Font : new Font(FontFamily.GenericSansSerif, 8);
			double xMax = _XAxis1.WorldMax > 0 ? _XAxis1.WorldMax : 1;
			double yMax = _YAxis1.WorldMax > 0 ? _YAxis1.WorldMax : 1;

			// Axes with five ticks each
			g.DrawLine(Pens.Black, area.Left, area.Bottom, area.Right, area.Bottom);
			g.DrawLine(Pens.Black, area.Left, area.Top, area.Left, area.Bottom);
			for (int i = 0; i <= 5; i++)
			{
				float x = area.Left + area.Width * i / 5f;
				float y = area.Bottom - area.Height * i / 5f;
				g.DrawLine(Pens.Black, x, area.Bottom, x, area.Bottom + 4);
				g.DrawString((xMax * i / 5).ToString("0"), font, Brushes.Black, x - 10, area.Bottom + 6);
				g.DrawLine(Pens.Black, area.Left - 4, y, area.Left, y);
				g.DrawString((yMax * i / 5).ToString("0"), font, Brushes.Black, bounds.X + 2, y - 6);
			}

			int legendLine = 0;
			foreach (LinePlot plot in _Plots)
			{
				double[] xs = (double[])plot.AbscissaData;
				double[] ys = (double[])plot.OrdinateData;
				using (Pen pen = new Pen(plot.Color, 2))
				{
					for (int i = 1; i < xs.Length && i < ys.Length; i++)
						g.DrawLine(pen, Point(area, xs[i - 1], ys[i - 1], xMax, yMax), Point(area, xs[i], ys[i], xMax, yMax));
				}
				if (Legend != null && plot.ShowInLegend)
				{
					float top = area.Top + 4 + legendLine++ * (font.Height + 2);
					using (Brush brush = new SolidBrush(plot.Color))
						g.FillRectangle(brush, area.Right - 110, top + 3, 10, font.Height - 6);
					g.DrawString(plot.Label, font, Brushes.Black, area.Right - 96, top);
				}
			}
		}

		static PointF Point(Rectangle area, double x, double y, double xMax, double yMax)
		{
			return new PointF((float)(area.Left + area.Width * x / xMax), (float)(area.Bottom - area.Height * y / yMax));
		}
	}
}
