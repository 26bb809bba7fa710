/*
 * Lays out and draws a grid whose cells each hold another component, drawn by that component's own
 * renderer. Validation requires rows, columns and cell data, clamps negative gaps to zero, and
 * checks that every grid position a cell uses is in range and claimed only once. Sizes resolve in
 * three passes (absolute, then auto, then remaining percent), first for columns and then for rows,
 * because auto rows measure cells at their resolved column widths. Measuring sums the resolved
 * sizes and gaps and fits that size into the area. Rendering repeats the layout and walks the
 * cells row by row, left to right.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Exceptions;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
  public class TableComponentRenderer : AbstractSealGraphicComponentRenderer
  {
    public TableComponentRenderer(int dpi, Graphics graphics)
      : base(dpi, graphics)
    {
    }

    protected override void ValidateComponent(AbstractSealGraphicComponent component)
    {
      if (component == null) throw new ArgumentNullException("component");
      if (!(component as TableComponent != null)) throw new ArgumentException(InternalStringRes.lngUnexpectedType);
      // These null checks come first because the reservation grid below is sized from Rows and
      // Columns and filled from Data.
      if ((component as TableComponent).Rows == null) throw new ArgumentNullException("component.Rows");
      if ((component as TableComponent).Columns == null) throw new ArgumentNullException("component.Columns");
      if ((component as TableComponent).Data == null) throw new ArgumentNullException("component.Data");
      if ((component as TableComponent).RowGapInPoints < 0.0f) (component as TableComponent).RowGapInPoints = 0.0f;
      if ((component as TableComponent).ColumnGapInPoints < 0.0f) (component as TableComponent).ColumnGapInPoints = 0.0f;

      // Holds one flag per grid position. A position reserved by one cell and used again by a
      // later cell is rejected, so cells and their spans never overlap.
      bool[,] reservedCells = new bool[(component as TableComponent).Rows.Length, (component as TableComponent).Columns.Length];

      foreach (var cellData in (component as TableComponent).Data)
      {
        // A span below one would cover no columns, so it is rejected before the cell's positions
        // are walked.
        if (cellData.ColSpan <= 0) throw new ArgumentException("CellData.ColSpan must be larger or equal to one.");
        var usedRows = cellData.GetRows();
        var usedCols = cellData.GetCols();

        foreach (var usedRow in usedRows)
        {
          foreach (var usedCol in usedCols)
          {
            // Each position the cell reports through GetRows and GetCols is range-checked before
            // it is reserved, so the flag array is never indexed out of bounds.
            if (usedRow < 0 || usedRow >= (component as TableComponent).Rows.Length) throw new ArgumentOutOfRangeException("CellData.Row");
            if (usedCol < 0 || usedCol >= (component as TableComponent).Columns.Length) throw new ArgumentOutOfRangeException("CellData.Col");

            if (reservedCells[usedRow, usedCol])
            {
              throw new ArgumentException("Cell at [" + usedRow + "][" + usedCol + "] is already reserved by cell defined earlier.");
            }

            reservedCells[usedRow, usedCol] = true;
          }
        }

      }


    }

    /// <summary>
    /// An auto column is as wide as its widest single-line text cell. Each such cell is measured
    /// with the width still unclaimed and an unbounded height. Cells holding other components or
    /// multi-line text add nothing, so a column without single-line text gets width zero.
    /// </summary>
    private float CalculateWidthForAutoColumn(TableComponent component, int colIndex, float remainingTotalWidthInPoints)
    {
      float colWidth = 0;

      for (int row = 0; row < component.Rows.Length; row++)
      {
        var cellData = component.GetCellDataFor(row, colIndex);
        if (cellData != null)
        {
          if (cellData.Data is TextComponent && !(cellData.Data as TextComponent).MultiLine)
          {
            var usageInPixels = cellData.Data.GetRenderer(this.Dpi, this.Graphics).MeasureInPixels(cellData.Data, new RectangleF(0, 0, MetricConversion.PointsToPixels(remainingTotalWidthInPoints, this.Dpi), int.MaxValue));
            colWidth = Math.Max(colWidth, MetricConversion.PixelsToPoints(usageInPixels.Size.Width, this.Dpi));
          }

        }
      }

      return colWidth;
    }

    /// <summary>
    /// Calculate the placed width of all columns, e.g. resolve all combination of column definitions
    /// into absolute values.
    /// Auto column sizes are calculated based on the content of the cells.
    /// </summary>
    /// <param name="usableTotalWidthInPoints">The total width available for the table</param>
    private CellDimension[] CalculateColumnSizesInPoints(TableComponent component, float usableTotalWidthInPoints)
    {
      CellDimension[] colDef = component.Columns;
      CellDimension[] result;
      int colDefIndex;
      int resultIndex;

      //Prepare the result, copy all absolute column dimensions to the result array
      float remainingTotalWidthInPoints = usableTotalWidthInPoints;
      float colGap = component.ColumnGapInPoints;
      result = new CellDimension[colDef.Length];

      // Gaps sit only between columns, so n columns use up n - 1 gaps before any column is sized.
      remainingTotalWidthInPoints -= (colDef.Length - 1) * colGap;

      // Worked example: 300 pt usable, three columns and a 10 pt gap leave 280. An absolute 80 pt
      // column leaves 200, and an auto column measured at 50 pt leaves 150. A 50% column then gets
      // 75 pt.
      for (colDefIndex = 0; colDefIndex < colDef.Length; colDefIndex++)
      {
        if (colDef[colDefIndex].SizeType == CellDimensionSizeType.Absolute)
        {
          // Absolute columns are taken first, so auto and percent columns only share what they
          // leave; dropping below zero in any pass throws.
          remainingTotalWidthInPoints -= colDef[colDefIndex].SizeInPercentOrPoints;

          if (remainingTotalWidthInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too wide to fit into provided area - provided columns are wider than usable area.");
          }

          result[colDefIndex] = colDef[colDefIndex];
        }
      }

      // Calculate the auto-size columns
      for (colDefIndex = 0; colDefIndex < colDef.Length; colDefIndex++)
      {
        if (colDef[colDefIndex].SizeType == CellDimensionSizeType.Auto)
        {
          // Each auto column is measured against the width left after earlier auto columns, so
          // column order decides how much room later ones get.
          var calculatedColWidth = this.CalculateWidthForAutoColumn(component, colDefIndex, remainingTotalWidthInPoints);
          remainingTotalWidthInPoints -= calculatedColWidth;

          if (remainingTotalWidthInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too wide to fit into provided area - provided columns are wider than usable area.");
          }

          result[colDefIndex] = CellDimension.CreateAbsolute(calculatedColWidth);
        }
      }

      // The percent base is fixed here, so every percent column takes its share of the same amount
      // rather than of what earlier percent columns left. Percentages summing above 100 therefore
      // run below zero and throw.
      float widthForPercentageColumns = remainingTotalWidthInPoints;

      // Assign the sizes for percent based numbers
      for (resultIndex = 0; resultIndex < colDef.Length; resultIndex++)
      {
        if (colDef[resultIndex].SizeType == CellDimensionSizeType.RemainingPercent)
        {
          var newDimension = widthForPercentageColumns / 100f * colDef[resultIndex].SizeInPercentOrPoints;
          remainingTotalWidthInPoints -= newDimension;

          if (remainingTotalWidthInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too wide to fit into provided area - provided columns are wider than usable area.");
          }

          result[resultIndex] = CellDimension.CreateAbsolute(newDimension);
        }
      }

      return result;
    }

    /// <summary>
    /// An auto row takes the height of its tallest cell. Each cell is measured at the resolved
    /// width of the columns it spans and the height still left.
    /// </summary>
    private float CalculateHeightForAutoRow(TableComponent component, int rowIndex, float remainingTotalHeightInPoints, CellDimension[] colWidths)
    {
      float maxRowHeight = 0;

      for (int col = 0; col < component.Columns.Length; col++)
      {
        var cellData = component.GetCellDataFor(rowIndex, col);
        if (cellData != null)
        {
          // Unlike auto columns, every cell in the row is measured whatever its component. A
          // spanning cell gets the full width of its span, inner gaps included. This needs
          // colWidths already resolved to points, or GetWidthOfColSpan throws.
          var usageInPixels = cellData.Data.GetRenderer(this.Dpi, this.Graphics).MeasureInPixels(cellData.Data, new RectangleF(0, 0, MetricConversion.PointsToPixels(this.GetWidthOfColSpan(colWidths, col, cellData.ColSpan, component.ColumnGapInPoints), this.Dpi), MetricConversion.PointsToPixels(remainingTotalHeightInPoints, this.Dpi)));
          maxRowHeight = Math.Max(maxRowHeight, MetricConversion.PixelsToPoints(usageInPixels.Size.Height, this.Dpi));
        }
      }

      return maxRowHeight;
    }

    /// <summary>
    /// Calculate the placed height of all rows, e.g. resolve all combination of row definitions
    /// into absolute values.
    /// Auto row sizes are calculated based on the content of the cells.
    /// </summary>
    /// <param name="usableTotalHeightInPoints">The total height available for the table</param>
    /// <param name="colWidths">The already resolved column widths</param>
    private CellDimension[] CalculateRowSizesInPoints(TableComponent component, float usableTotalHeightInPoints, CellDimension[] colWidths)
    {
      CellDimension[] rowDef = component.Rows;
      CellDimension[] result;
      int rowDefIndex;
      int resultIndex;

      //Prepare the result, copy all absolute row dimensions to the result array
      float remainingTotalHeightInPoints = usableTotalHeightInPoints;
      float rowGap = component.RowGapInPoints;
      result = new CellDimension[rowDef.Length];

      // Mirrors the column pass: n rows use up n - 1 gaps, then absolute, auto and percent rows
      // claim height in that order.
      remainingTotalHeightInPoints -= (rowDef.Length - 1) * rowGap;

      for (rowDefIndex = 0; rowDefIndex < rowDef.Length; rowDefIndex++)
      {
        if (rowDef[rowDefIndex].SizeType == CellDimensionSizeType.Absolute)
        {
          remainingTotalHeightInPoints -= rowDef[rowDefIndex].SizeInPercentOrPoints;

          if (remainingTotalHeightInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too high to fit into provided area - provided rows are higher than usable area.");
          }

          result[rowDefIndex] = rowDef[rowDefIndex];
        }
      }

      // Calculate the auto-size rows
      for (rowDefIndex = 0; rowDefIndex < rowDef.Length; rowDefIndex++)
      {
        if (rowDef[rowDefIndex].SizeType == CellDimensionSizeType.Auto)
        {
          // Each auto row is measured against the height still left, so earlier auto rows shrink
          // the measuring box for later ones.
          var calculatedRowHeight = this.CalculateHeightForAutoRow(component, rowDefIndex, remainingTotalHeightInPoints, colWidths);
          remainingTotalHeightInPoints -= calculatedRowHeight;

          if (remainingTotalHeightInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too high to fit into provided area - provided rows are higher than usable area.");
          }

          result[rowDefIndex] = CellDimension.CreateAbsolute(calculatedRowHeight);
        }
      }

      // As with columns, every percent row takes its share of this one fixed base.
      float heightForPercentageRows = remainingTotalHeightInPoints;

      // Assign the sizes for percent based numbers
      for (resultIndex = 0; resultIndex < rowDef.Length; resultIndex++)
      {
        if (rowDef[resultIndex].SizeType == CellDimensionSizeType.RemainingPercent)
        {
          var newDimension = heightForPercentageRows / 100f * rowDef[resultIndex].SizeInPercentOrPoints;
          remainingTotalHeightInPoints -= newDimension;

          if (remainingTotalHeightInPoints < 0)
          {
            throw new InvalidSizeProvidedException("Table is too high to fit into provided area - provided rows are higher than usable area.");
          }

          result[resultIndex] = CellDimension.CreateAbsolute(newDimension);
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the (gap-adjusted) width of a colSpan, e.g. sums up all involved cols 
    /// e.g. if a cell should span 2 columns, the result is the combined width
    /// of colIndex and colIndex+1
    /// </summary>
    /// <param name="colIndex">The index of the first column to add</param>
    /// <param name="colSpan">The amount of columns to add together</param>
    /// <param name="colGap">The gap between two columns</param>
    private float GetWidthOfColSpan(CellDimension[] colWidths, int colIndex, int colSpan, float colGap)
    {
      float sumOfColumns = 0.0f;

      int colSpanIdx = 0;
      // Each spanned column adds its width plus one gap, and the trailing gap is removed
      // afterwards. Columns of 80 and 50 pt with a 10 pt gap give 80 + 10 + 50 + 10 - 10 = 140,
      // and a span of zero returns zero.
      while (colSpanIdx < colSpan)
      {
        // Only sizes already resolved to points are accepted, which is why the column pass must
        // finish before spans are measured.
        if (colWidths[colIndex + colSpanIdx].SizeType != CellDimensionSizeType.Absolute)
        {
          throw new ArgumentException("All column cell dimensions must be resolved to points.");
        }

        sumOfColumns += colWidths[colIndex + colSpanIdx].SizeInPercentOrPoints;
        sumOfColumns += colGap;
        colSpanIdx++;
      }

      if (colSpan > 0) sumOfColumns -= colGap;

      return sumOfColumns;
    }

    protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      TableComponent tableComponent = component as TableComponent;

      var placedColumnWidths = this.CalculateColumnSizesInPoints(tableComponent, MetricConversion.PixelsToPoints(areaInPixels.Size.Width, this.Dpi));
      var placedRowHeights = this.CalculateRowSizesInPoints(tableComponent, MetricConversion.PixelsToPoints(areaInPixels.Size.Height, this.Dpi), placedColumnWidths);

      // The same summing method is reused for row heights, since it only adds sizes with gaps
      // between them; here each total covers every column or every row.
      float resultWidth = MetricConversion.PointsToPixels(this.GetWidthOfColSpan(placedColumnWidths, 0, placedColumnWidths.Length, tableComponent.ColumnGapInPoints), this.Dpi);
      float resultHeight = MetricConversion.PointsToPixels(this.GetWidthOfColSpan(placedRowHeights, 0, placedRowHeights.Length, tableComponent.RowGapInPoints), this.Dpi);

      // The table's own size is passed on, not the whole area, so the returned rectangle can be
      // smaller than the area; FitIntoArea places it within the area using the component's
      // settings.
      var resultRect = ComponentRendererUtils.FitIntoArea(areaInPixels, new SizeF(resultWidth, resultHeight), tableComponent);

      return resultRect;
    }

    protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      TableComponent tableComponent = component as TableComponent;

      // Layout is resolved from the full area, the same input the measuring pass uses, so the
      // sizes match the ones it summed.
      var placedColumnWidths = this.CalculateColumnSizesInPoints(tableComponent, MetricConversion.PixelsToPoints(areaInPixels.Size.Width, this.Dpi));
      var placedRowHeights = this.CalculateRowSizesInPoints(tableComponent, MetricConversion.PixelsToPoints(areaInPixels.Size.Height, this.Dpi), placedColumnWidths);
      float placedPosX;
      float placedPosY;
      int currentRow;
      int currentCol;
      float placedWidth;
      float placedHeight;
      CellData cellData;

      // Measuring again gives the table's placed rectangle; the first cell starts at its origin,
      // not at the area's.
      var outerRect = this.MeasureInternalInPixels(component, areaInPixels);
      placedPosY = outerRect.Y;
      for (currentRow = 0; currentRow < placedRowHeights.Length; currentRow++)
      {
        placedPosX = outerRect.X;
        for (currentCol = 0; currentCol < placedColumnWidths.Length; currentCol++)
        {

          // get the cell data for this position - or null if not defined
          cellData = tableComponent.GetCellDataFor(currentRow, currentCol);

          // Positions with no cell, including those covered by another cell's span, draw nothing
          // but still advance the cursor, so later columns keep their places.
          if (cellData != null)
          {
            placedWidth = MetricConversion.PointsToPixels(this.GetWidthOfColSpan(placedColumnWidths, currentCol, cellData.ColSpan, tableComponent.ColumnGapInPoints), this.Dpi);
            // The height always covers just this one row: a cell may span several columns in
            // width, but only one row in height.
            placedHeight = MetricConversion.PointsToPixels(this.GetWidthOfColSpan(placedRowHeights, currentRow, 1, tableComponent.RowGapInPoints), this.Dpi);

            cellData.Data.GetRenderer(this.Dpi, this.Graphics).Render(cellData.Data, new RectangleF(placedPosX, placedPosY, placedWidth, placedHeight));
          }
          // The cursor moves by one column plus one gap in pixels, whatever the span of the cell
          // just drawn.
          placedPosX += MetricConversion.PointsToPixels(placedColumnWidths[currentCol].SizeInPercentOrPoints, this.Dpi);
          placedPosX += MetricConversion.PointsToPixels(tableComponent.ColumnGapInPoints, this.Dpi);
        }
        placedPosY += MetricConversion.PointsToPixels(placedRowHeights[currentRow].SizeInPercentOrPoints, this.Dpi);
        placedPosY += MetricConversion.PointsToPixels(tableComponent.RowGapInPoints, this.Dpi);
      }
    }
  }
}
