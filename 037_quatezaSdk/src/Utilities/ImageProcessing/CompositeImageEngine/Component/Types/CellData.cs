using System;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{

	/// <summary>
	/// CellData defines the data contained in the cell.
	/// </summary>
	public class CellData : ICloneable
	{

		public int RowIdx { get; set; }


		public int ColIdx { get; set; }


		/// <summary>
		/// This is the number of columns the cell covers, starting at ColIdx. The three-argument
		/// Create sets it to 1.
		/// </summary>
		public int ColSpan { get; set; }


		public AbstractSealGraphicComponent Data { get; set; }


		public object Clone()
		{
			// Data may be null, which gives an empty cell. A non-null component is cloned deeply.
			return CellData.Create(
				this.RowIdx,
				this.ColIdx,
				this.ColSpan,
				this.Data == null ? null : (AbstractSealGraphicComponent)this.Data.Clone());
		}


		/// <summary>
		/// This builds a cell that spans a single column.
		/// </summary>
		public static CellData Create(
			int rowIdx,
			int colIdx,
			AbstractSealGraphicComponent data)
		{
			return CellData.Create(rowIdx, colIdx, 1, data);
		}


		public static CellData Create(
			int rowIdx,
			int colIdx,
			int colSpan,
			AbstractSealGraphicComponent data)
		{
			return new CellData()
			{
				ColIdx = colIdx,
				RowIdx = rowIdx,
				ColSpan = colSpan,
				Data = data
			};
		}


		/// <summary>
		/// Gets the indices of the columns covered by this <see cref="CellData"/>.
		/// </summary>
		/// <returns></returns>
		public int[] GetCols()
		{
			// ColSpan must not be negative, because a negative array size throws. A value of 0
			// gives an empty array. For example, ColIdx 2 with ColSpan 3 gives {2, 3, 4}.
			var indices = new int[ColSpan];

			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = this.ColIdx + i;
			}

			return indices;
		}


		/// <summary>
		/// Gets the indices of the rows covered by this <see cref="CellData"/>.
		/// </summary>
		/// <returns></returns>
		public int[] GetRows()
		{
			// Cells never span rows, so the result is always the single RowIdx.
			var indices = new int[1];
			indices[0] = this.RowIdx;

			return indices;
		}


		public override string ToString()
		{
			// The format is row > column > span > content, with "-" for an empty cell, for example
			// "1 > 2 > 1 > -".
			return String.Format("{0} > {1} > {2} > {3}",
				this.RowIdx,
				this.ColIdx,
				this.ColSpan,
				this.Data == null ? "-" : this.Data.ToString()
			);
		}


	}
}
