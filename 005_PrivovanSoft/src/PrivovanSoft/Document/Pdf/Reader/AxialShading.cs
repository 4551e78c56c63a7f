/*
 * Reads an axial shading's Coords, optional Domain and Extend, and its function or functions, and
 * turns the shading into a GDI+ ColorBlend. GetInterpolationColors lays N slots out as a leading
 * band, a sampled domain band and a trailing band, sized in the ratio init : 1 : end. Each edge
 * band repeats the nearest sampled color when the matching Extend flag is set, and is Color.Empty
 * otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal class AxialShading : BaseShading
	{
		public float[] coords;
		private float[] domain = new float[ ] { 0, 1 };
		private PdfFunction[] function;
		private bool[] extend = new bool[ 2 ];

		public AxialShading( PdfDictionary pd )
			: base( pd )
		{
			PdfArray ar = pd.GetAsArray( PdfName.COORDS );
			coords = new float[ 4 ];
			for ( int k = 0; k < 4; k++ )
				coords[ k ] = ( (PdfNumber)ar[ k ] ).FloatValue;
			ar = pd.GetAsArray( PdfName.DOMAIN );
			if ( ar != null )
			{
				for ( int k = 0; k < 2; k++ )
					domain[ k ] = ( (PdfNumber)ar[ k ] ).FloatValue;
			}
			ar = pd.GetAsArray( PdfName.EXTEND );
			if ( ar != null )
			{
				for ( int k = 0; k < 2; k++ )
					extend[ k ] = ( (PdfBoolean)ar[ k ] ).BooleanValue;
			}
			// An array holds one function per color component, each contributing its first output;
			// a single function yields the whole component vector.
			PdfObject obj = pd.GetDirectObject( PdfName.FUNCTION );
			if ( obj is PdfArray )
			{
				ar = (PdfArray)obj;
				function = new PdfFunction[ ar.Size ];
				for ( int k = 0; k < ar.Size; ++k )
				{
					function[ k ] = PdfFunction.CreateFunction( ar.GetDirectObject( k ) );
				}
			}
			else
			{
				function = new PdfFunction[ 1 ];
				function[ 0 ] = PdfFunction.CreateFunction( obj );
			}
		}
		public ColorBlend GetInterpolationColors(int N, float init, float end)
		{
			ColorBlend cb = new ColorBlend(N);
			int i, x_start, x_end,k;
			float delta = System.Math.Abs(domain[1] - domain[0]);
			float[] t = new float[1];

			float s = delta * init;
			float r;
			float[] @out;
			float len = delta * end;

			r = s + delta + len;
			// Example: domain 0 to 1, init 0.5, end 0.5 and N 20 give r = 2, x_start = 5 and x_end
			// = 15, so slots 5 to 14 sample t = 0, 1/9, ..., 1.
			x_start = (int)((N * s) / r);

			x_end = x_start + (int)((N * delta) / r);
			t[0] = domain[0];
			// The step divides the domain into one fewer part than the sampled slots, so the last
			// sample lands on domain[1].
			float h = (domain[1] - domain[0]) / (x_end - x_start - 1);
			for (i = x_start; i < x_end; i++)
			{
				if (function.Length == 1)
					@out = function[0].Evaluate(t);
				else
				{
					@out = new float[function.Length];
					for (k = 0; k < function.Length; ++k)
					{
						float[] fout = function[k].Evaluate(t);
						@out[k] = fout[0];
					}
				}
				cb.Colors[i] = this.colorSpace.GetColor(@out);
				cb.Positions[i] = (float)(i + 1) / (float)N;
				t[0] = t[0] + h;
			}
			Color c1 = extend[0] ? cb.Colors[x_start] : Color.Empty;
			for (i = 0; i < x_start; i++)
			{
				cb.Colors[i] = c1;
				cb.Positions[i] = (float)(i + 1) / (float)N;
			}

			Color c2 = extend[1] ? cb.Colors[x_end - 1] :Color.Empty;
			for (i = x_end; i < N; i++)
			{
				cb.Colors[i] = c2;
				cb.Positions[i] = (float)(i + 1) / (float)N;
			}

			// GDI+ needs a ColorBlend's positions to start at 0 and end at 1, so the (i + 1) / N
			// spacing is pinned at both ends.
			cb.Positions[0] = 0.0f;
			cb.Positions[N - 1] = 1.0f;
			return cb;
		}
	}
}
