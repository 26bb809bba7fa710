using System.Drawing;
using System.Linq;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;
using System.Collections.Generic;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{
	/// <summary>
	/// A graphic component that arranges other components in a table.
	/// </summary>
	public class TableComponent : AbstractSealGraphicComponent
	{

		/// <summary>
		/// Gets or sets the column gap in points.
		/// </summary>
		public float ColumnGapInPoints { get; set; }


		/// <summary>
		/// Gets or sets the row gap in points.
		/// </summary>
		public float RowGapInPoints { get; set; }


		/// <summary>
		/// Gets or sets the rows.
		/// </summary>
		public CellDimension[] Rows { get; set; }


		/// <summary>
		/// Gets or sets the columns.
		/// </summary>
		public CellDimension[] Columns { get; set; }


		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		public CellData[] Data { get; set; }


		#region Renderer
		/// <summary>
		/// Gets the renderer instance.
		/// </summary>
		/// <param name="dpi">The dpi.</param>
		/// <param name="graphics">The graphics.</param>
		/// <returns>The  AbstractSealGraphicComponentRenderer instance.</returns>
		public override AbstractSealGraphicComponentRenderer GetRenderer(int dpi, Graphics graphics)
		{
			return new TableComponentRenderer(dpi, graphics);
		}
		#endregion Renderer


		#region Clone
		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns>returns a clone of the current instance.</returns>
		public override object Clone()
		{
			// Rows, Columns and Data must all be non-null, because each loop below throws on null.
			// Each element is cloned so the clone shares no cell objects with the original.
			var rows = new List<CellDimension>();
			foreach (var row in this.Rows)
			{
				rows.Add((CellDimension)row.Clone());
			}

			var columns = new List<CellDimension>();
			foreach (var col in this.Columns)
			{
				columns.Add((CellDimension)col.Clone());
			}

			var data = new List<CellData>();
			foreach (var dataItem in this.Data)
			{
				// A cell's Clone also clones the component it holds, so nested tables are copied
				// deeply.
				data.Add((CellData)dataItem.Clone());
			}

			// Gaps are in points, the same unit the other components use for sizes.
			return new TableComponent
			{
				ColumnGapInPoints = this.ColumnGapInPoints,
				Columns = columns.ToArray(),
				Data = data.ToArray(),
				HAlign = this.HAlign,
				RightToLeft = this.RightToLeft,
				RowGapInPoints = this.RowGapInPoints,
				Rows = rows.ToArray(),
				VAlign = this.VAlign,
			};
		}
		#endregion Clone


		/// <summary>
		/// Only a cell whose start position matches is found. A column covered by another cell's
		/// ColSpan returns null, as does an empty slot. With duplicate positions the first one in
		/// Data wins.
		/// </summary>
		public CellData GetCellDataFor(int rowIdx, int colIdx)
		{
			foreach (var dataItem in this.Data)
			{
				if (dataItem.RowIdx == rowIdx && dataItem.ColIdx == colIdx)
					return dataItem;
			}
			return null;
		}
	}
}
