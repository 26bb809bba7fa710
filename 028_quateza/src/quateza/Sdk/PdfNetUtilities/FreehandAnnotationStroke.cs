/*
 * One stroke's points in order; FreehandAnnotationConfiguration skips strokes whose list is null
 * or empty.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.PdfNetUtilities
{
	public class FreehandAnnotationStroke
	{
		private List<PointD> m_Points;

		public List<PointD> Points { get { return m_Points; } set { m_Points = value; } }
	}
}
