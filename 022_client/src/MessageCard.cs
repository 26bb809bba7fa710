/*
 * Builds a fixed 550 by 149 card of labels, a small picture and a separator line, placed in code
 * by Design, and exposes each part through get and set pairs for text, color and image. The
 * setters write to fields whose names differ from the method names: the title goes to m_lblName,
 * the body to m_lblGroup, the caption to m_lblStores, the detail to m_lblTitle and the value to
 * m_lblNameTitle. The constructor runs Design first, because every field stays null until Design
 * creates it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

internal sealed class MessageCard : UserControl
{
   private System.Windows.Forms.Panel m_pnlBorder;
   private System.Windows.Forms.Label m_lblTitle;
   private System.Windows.Forms.Label m_lblNameTitle;
   private System.Windows.Forms.PictureBox m_pboxPreview;
   private System.Windows.Forms.Label m_lblGroup;
   private System.Windows.Forms.Label m_lblName;
   private System.Windows.Forms.Label m_lblGroupTitle;
   private System.Windows.Forms.Label m_lblStores;
   
   private System.ComponentModel.IContainer m_Components = null;
   
   public MessageCard()
   {
      Design();
   }

   public void SetTitleColor(Color pColor)
   {
      this.m_lblName.ForeColor = pColor;
   }

   public void SetBodyColor(Color pColor)
   {
      this.m_lblGroup.ForeColor = pColor;
   }

   public void SetCaptionColor(Color pColor)
   {
      this.m_lblStores.ForeColor = pColor;
   }

   /// <summary>
   /// A single color drives both the value label and the detail label, which share the row at y 51.
   /// </summary>
   public void SetDetailColors(Color pColor)
   {
      this.m_lblNameTitle.ForeColor = pColor;
      this.m_lblTitle.ForeColor = pColor;
   }

   public String GetCaption()
   {         
      return this.m_lblStores.Text;
   }

   public void SetCaption(String pDescritpion)
   {
      this.m_lblStores.Text = pDescritpion;
   }

   public String GetDetail()
   {
      return this.m_lblTitle.Text;
   }

   public void SetDetail(String pDescription)
   {
      this.m_lblTitle.Text = pDescription;
   }

   public string GetBody()
   {
      return this.m_lblGroup.Text;
   }

   public void SetBody(String pGroupName)
   {
      this.m_lblGroup.Text = pGroupName;
   }

   public string GetTitle()
   {
      return this.m_lblName.Text;
   }

   public void SetTitle(String pUserName)
   {
      this.m_lblName.Text = pUserName;
   }

   public System.Drawing.Image GetIcon()
   {
      return this.m_pboxPreview.Image;
   }

   /// <summary>
   /// The picture box stretches any image to 30 by 30 pixels, so the aspect ratio is not kept; null
   /// clears the picture.
   /// </summary>
   public void SetIcon(System.Drawing.Image pPreviewImage)
   {
      this.m_pboxPreview.Image = pPreviewImage;
   }

   public string GetValue()
   {
      return this.m_lblNameTitle.Text;
   }

   public void SetValue(String pGoupDescription)
   {
      this.m_lblNameTitle.Text = pGoupDescription;
   }

   /// <summary>
   /// The child controls are owned through Controls and released by the base Dispose; the container
   /// is disposed only when it is non-null.
   /// </summary>
   protected override void Dispose(bool disposing)
   {
      if (disposing && (this.m_Components != null))
      {
         this.m_Components.Dispose();
      }
      base.Dispose(disposing);
   }

   private void Design()
   {
      this.m_pnlBorder = new System.Windows.Forms.Panel();
      this.m_lblTitle = new System.Windows.Forms.Label();
      this.m_lblNameTitle = new System.Windows.Forms.Label();
      this.m_lblGroup = new System.Windows.Forms.Label();
      this.m_pboxPreview = new System.Windows.Forms.PictureBox();
      this.m_lblGroupTitle = new System.Windows.Forms.Label();
      this.m_lblStores = new System.Windows.Forms.Label();
      this.m_lblName = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.m_pboxPreview)).BeginInit();
      this.SuspendLayout();
      // 
      // m_pnlBorder
      // 
      this.m_pnlBorder.BackColor = System.Drawing.Color.LightGray;
      // The 540 by 1 light gray line at y 148 fills the card's last pixel row for a height of 149,
      // spanning x 5 to 545 of the 550-pixel width.
      this.m_pnlBorder.Location = new System.Drawing.Point(5, 148);
      this.m_pnlBorder.Name = "m_pnlBorder";
      this.m_pnlBorder.Size = new System.Drawing.Size(540, 1);
      this.m_pnlBorder.TabIndex = 2;
      // 
      // m_lblTitle
      // 
      this.m_lblTitle.AutoSize = true;
      this.m_lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
      this.m_lblTitle.ForeColor = SkinDocument.SlateGray;
      this.m_lblTitle.Location = new System.Drawing.Point(24, 51);
      this.m_lblTitle.Name = "m_lblTitle";
      this.m_lblTitle.Size = new System.Drawing.Size(0, 14);
      this.m_lblTitle.TabIndex = 3;
      // 
      // m_lblNameTitle
      // 
      this.m_lblNameTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_lblNameTitle.ForeColor = SkinDocument.SlateGray;
      this.m_lblNameTitle.Location = new System.Drawing.Point(172, 51);
      this.m_lblNameTitle.Name = "m_lblNameTitle";
      this.m_lblNameTitle.Size = new System.Drawing.Size(355, 20);
      this.m_lblNameTitle.TabIndex = 4;
      // 
      // m_lblGroup
      // 
      this.m_lblGroup.AutoEllipsis = true;
      this.m_lblGroup.ForeColor = SkinDocument.Red;
      this.m_lblGroup.Location = new System.Drawing.Point(212, 71);
      this.m_lblGroup.Name = "m_lblGroup";
      this.m_lblGroup.Size = new System.Drawing.Size(315, 58);
      this.m_lblGroup.TabIndex = 6;
      this.m_lblGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_pboxPreview
      // 
      this.m_pboxPreview.InitialImage = null;
      this.m_pboxPreview.Location = new System.Drawing.Point(175, 86);
      this.m_pboxPreview.Name = "m_pboxPreview";
      this.m_pboxPreview.Size = new System.Drawing.Size(30, 30);
      this.m_pboxPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.m_pboxPreview.TabIndex = 5;
      this.m_pboxPreview.TabStop = false;
      // 
      // m_lblGroupTitle
      // 
      this.m_lblGroupTitle.AutoSize = true;
      // This fixed 6-point bold label sits at (7, 52), on the same row as the detail text that
      // starts at x 24.
      this.m_lblGroupTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_lblGroupTitle.ForeColor = SkinDocument.Red;
      this.m_lblGroupTitle.Location = new System.Drawing.Point(7, 52);
      this.m_lblGroupTitle.Name = "m_lblGroupTitle";
      this.m_lblGroupTitle.Size = new System.Drawing.Size(19, 10);
      this.m_lblGroupTitle.TabIndex = 7;
      this.m_lblGroupTitle.Text = "Group";
      // 
      // m_lblStores
      // 
      this.m_lblStores.AutoSize = true;
      this.m_lblStores.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_lblStores.ForeColor = System.Drawing.Color.Gray;
      this.m_lblStores.Location = new System.Drawing.Point(6, 1);
      this.m_lblStores.Name = "m_lblStores";
      this.m_lblStores.Size = new System.Drawing.Size(29, 14);
      this.m_lblStores.TabIndex = 1;
      this.m_lblStores.Text = "Store";
      this.m_lblStores.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_lblName
      // 
      this.m_lblName.AutoEllipsis = true;
      this.m_lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_lblName.Location = new System.Drawing.Point(6, 15);
      this.m_lblName.Name = "m_lblName";
      this.m_lblName.Size = new System.Drawing.Size(521, 36);
      this.m_lblName.TabIndex = 2;
      this.m_lblName.Text = "";
      // 
      // MessageCard
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = SkinDocument.White;
      // Children are added in this order, so where any of them overlap, m_lblName is frontmost and
      // m_pnlBorder is backmost in z-order.
      this.Controls.Add(this.m_lblName);
      this.Controls.Add(this.m_lblStores);
      this.Controls.Add(this.m_lblGroupTitle);
      this.Controls.Add(this.m_lblGroup);
      this.Controls.Add(this.m_pboxPreview);
      this.Controls.Add(this.m_lblNameTitle);
      this.Controls.Add(this.m_lblTitle);
      this.Controls.Add(this.m_pnlBorder);
      // The control's Name is this string rather than the class name, so any lookup by Name has to
      // use it.
      this.Name = "CaptureUserView";
      this.Size = new System.Drawing.Size(550, 149);
      ((System.ComponentModel.ISupportInitialize)(this.m_pboxPreview)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

   }
}
