/*
 * Base class for components of the composite seal image. It holds the alignment and direction
 * settings that every component carries, and makes subclasses provide a copy and a renderer bound
 * to a dpi and a Graphics. Its helper methods wrap the component itself into layout holders
 * through the CellData and PlacedComponent factories.
 */
using System;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{
    public abstract class AbstractSealGraphicComponent : ICloneable
    {
        private HorizontalAlignment _HAlign;
        private VerticalAlignment _VAlign;
        private Boolean _RightToLeft;

        public HorizontalAlignment HAlign
        {
            get { return _HAlign; }
            set { _HAlign = value; }
        }

        public VerticalAlignment VAlign
        {
            get { return _VAlign; }
            set { _VAlign = value; }
        }

        public Boolean RightToLeft
        {
            get { return _RightToLeft; }
            set { _RightToLeft = value; }
        }
        
        /// <summary>
        /// Subclasses decide how deep the copy goes; BackgroundComponent clones its children as
        /// well.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// A new renderer is requested for each dpi and Graphics pair, so one component can be
        /// drawn at different resolutions.
        /// </summary>
        public abstract AbstractSealGraphicComponentRenderer GetRenderer(
            Int32 dpi,
            System.Drawing.Graphics graphics);

        /// <summary>
        /// Passes this instance, not a clone, to the cell factory; the second overload also passes
        /// a column span.
        /// </summary>
        public CellData ToCellData(int rowIdx, int colIdx)
        {
            return CellData.Create(rowIdx, colIdx, this);
        }

        public CellData ToCellData(
            Int32 rowIdx,
            Int32 colIdx,
            Int32 colSpan)
        {
            return CellData.Create(
                rowIdx,
                colIdx,
                colSpan,
                this);
        }

        /// <summary>
        /// The area and size type go to PlacedComponent.Create together with this instance, which
        /// is how children of a BackgroundComponent are built.
        /// </summary>
        public PlacedComponent ToPlacedComponent(
                        System.Drawing.RectangleF area,
                        PlacedComponentSizeType sizeType)
        {
            return PlacedComponent.Create(area, sizeType, this);
        }

        //##############################//
        //                              //
        //   O V E R R I D E S          //
        //                              //
        //##############################//

        public override string ToString()
        {
            // GetType returns the runtime type, so a BackgroundComponent prints
            // "BackgroundComponent" rather than the base class name.
            return GetType().Name;
        }
    }
}
