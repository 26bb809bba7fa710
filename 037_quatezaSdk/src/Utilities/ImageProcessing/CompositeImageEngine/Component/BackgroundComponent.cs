/*
 * A background component holding a fill colour, a border colour and thickness, a rounding radius
 * with four per-corner switches, and child components placed on it. Drawing is delegated to a
 * BackgroundComponentRenderer built for a given dpi and Graphics. Clone copies every setting and
 * clones each child.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component
{
    public class BackgroundComponent : AbstractSealGraphicComponent
    {
        private System.Drawing.Color _BackColor;
        /// <summary>
        /// Clone iterates over this array, so it must be assigned, even if empty, before the
        /// component is cloned.
        /// </summary>
        private PlacedComponent[] _Childs;

        private System.Drawing.Color _BorderColor;
        private Single _BorderThicknessInPoints;
        private Single _BorderRoundingRadiusInPoints;
        private Boolean _BorderRoundingTopLeft;
        private Boolean _BorderRoundingTopRight;
        private Boolean _BorderRoundingBottomLeft;
        private Boolean _BorderRoundingBottomRight;

        public System.Drawing.Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }

        public PlacedComponent[] Childs
        {
            get { return _Childs; }
            set { _Childs = value; }
        }

        public System.Drawing.Color BorderColor
        {
            get { return _BorderColor; }
            set { _BorderColor = value; }
        }

        public Single BorderThicknessInPoints
        {
            get { return _BorderThicknessInPoints; }
            set { _BorderThicknessInPoints = value; }
        }

        public Single BorderRoundingRadiusInPoints
        {
            get { return _BorderRoundingRadiusInPoints; }
            set { _BorderRoundingRadiusInPoints = value; }
        }

        public Boolean BorderRoundingTopLeft
        {
            get { return _BorderRoundingTopLeft; }
            set { _BorderRoundingTopLeft = value; }
        }

        public Boolean BorderRoundingTopRight
        {
            get { return _BorderRoundingTopRight; }
            set { _BorderRoundingTopRight = value; }
        }

        public Boolean BorderRoundingBottomLeft
        {
            get { return _BorderRoundingBottomLeft; }
            set { _BorderRoundingBottomLeft = value; }
        }

        public Boolean BorderRoundingBottomRight
        {
            get { return _BorderRoundingBottomRight; }
            set { _BorderRoundingBottomRight = value; }
        }

        /// <summary>
        /// The renderer is built from dpi and graphics only; no reference to this component goes
        /// into its constructor.
        /// </summary>
        public override AbstractSealGraphicComponentRenderer GetRenderer(
            Int32 dpi,
            System.Drawing.Graphics graphics)
        {
            return
                new BackgroundComponentRenderer(
                    dpi,
                    graphics);
        }

        public override object Clone()
        {
            List<PlacedComponent> subs = new List<PlacedComponent>();
            // A null Childs throws NullReferenceException here, while an empty array gives a copy
            // with an empty child array.
            foreach (PlacedComponent pc in Childs)
            {
                // Each child goes through its own Clone and is cast back, so the copy's array
                // holds what those Clone calls return, not the original array.
                subs.Add((PlacedComponent)pc.Clone());
            }

            // BackColor and BorderColor are System.Drawing.Color structs, so the copy gets its own
            // values; HAlign, VAlign and RightToLeft are read from this instance's inherited
            // properties.
            return new BackgroundComponent()
            {
                BackColor = this.BackColor,
                BorderColor = this.BorderColor,
                BorderRoundingBottomLeft = this.BorderRoundingBottomLeft,
                BorderRoundingBottomRight = this.BorderRoundingBottomRight,
                BorderRoundingRadiusInPoints = this.BorderRoundingRadiusInPoints,
                BorderRoundingTopLeft = this.BorderRoundingTopLeft,
                BorderRoundingTopRight = this.BorderRoundingTopRight,
                BorderThicknessInPoints = this.BorderThicknessInPoints,
                Childs = subs.ToArray(),
                HAlign  = HAlign,
                RightToLeft = RightToLeft,
                VAlign = VAlign
            };
        }
    }
}
