/*
 * Defines the element kinds a print template holds and how each reads itself from an XML node,
 * writes itself back as indented tags and draws itself for one card. The abstract base supplies
 * the XML helpers and the shared static Margins, RatioX and RatioY, which must be set before any
 * Render. Every element multiplies its template coordinates and sizes by the ratios and adds the
 * margin offset. The four label kinds share position, font and DrawText, differing only in the
 * text drawn and the enclosing tag. The matrix lays a card's password characters on a grid, and
 * the image draws a scaled picture file.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.ComponentModel;

namespace DRATEVEL
{
    /// <summary>
    /// Base of every template element: Load, Save and Render form the contract each one implements,
    /// and Save receives the tab depth so nested tags line up.
    /// </summary>
    public abstract class PrintTemplate_base
    {
        /// <summary>
        /// Static, so one margin is shared by every element of every template; drawing at another
        /// scale or margin means setting these again first.
        /// </summary>
        private static Rectangle _margins;
        public static Rectangle Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        public static float RatioX;
        public static float RatioY;

        /// <summary>
        /// An absent or empty element throws here, which LoadPoint and the size readers catch and
        /// turn into 0.
        /// </summary>
        protected string GetXmlNodeValue(System.Xml.XmlNode node)
        {
            return node.FirstChild.Value;
        }

        public abstract void Load(System.Xml.XmlNode node);
        public abstract void Save(System.IO.StreamWriter file, int indent);
        public abstract void Render(Graphics g, Card CardToPrint, bool selected);

        /// <summary>
        /// An absent point element passes a null node, so each try throws and both coordinates
        /// become 0; non-numeric text gives 0 through FormatException. Axes are read separately, so
        /// a point with only "y" keeps its y.
        /// </summary>
        protected Point LoadPoint(System.Xml.XmlNode node)
        {
            int x, y;
            try
            {
                x = Convert.ToInt32(GetXmlNodeValue(node["x"]));
            }
            catch
            {
                x = 0;
            }
            try
            {
                y = Convert.ToInt32(GetXmlNodeValue(node["y"]));
            }
            catch
            {
                y = 0;
            }
            return new Point(x, y);
        }
        /// <summary>
        /// Returns a new width-2 red pen that the caller owns.
        /// </summary>
        protected Pen GetSelectedItemPen()
        {
            return new Pen(Color.Red, 2);
        }

        /// <summary>
        /// One tab per level, e.g. 2 gives two tabs and 0 an empty string.
        /// </summary>
        protected static string GetIndentString(int indent)
        {
            String str = "";
            for (int i = 0; i < indent; i++)
            {
                str += "\t";
            }
            return str;
        }

        public static void WriteStartTag(StreamWriter file, int indent, string tagName)
        {
            file.WriteLine(GetIndentString(indent) + "<" + tagName + ">");
        }
        public static void WriteEndTag(StreamWriter file, int indent, string tagName)
        {
            file.WriteLine(GetIndentString(indent) + "</" + tagName + ">");
        }
        /// <summary>
        /// The value's ToString text goes between the tags as is, so a null value throws.
        /// </summary>
        public static void WriteWholeTag(StreamWriter file, int indent, string tagName, Object value)
        {
            file.WriteLine(GetIndentString(indent) + "<" + tagName + ">" + value.ToString() + "</" + tagName + ">");
        }

        protected void SavePoint(StreamWriter file, int indent, string tagName, Point point)
        {
            int x = point.X;
            int y = point.Y;

            // A point at the origin writes no tag at all; loaders that call LoadPoint read it back
            // as 0,0.
            if (x == 0 && y == 0)
            {
                return;
            }

            WriteStartTag(file, indent, tagName);
            // Zero coordinates are also left out one by one, e.g. (0, 7) writes only a "y" tag,
            // and LoadPoint fills the missing one with 0.
            if (x != 0)
            {
                WriteWholeTag(file, indent + 1, "x", x);
            }
            if (y != 0)
            {
                WriteWholeTag(file, indent + 1, "y", y);
            }
            WriteEndTag(file, indent, tagName);
        }

        /// <summary>
        /// Same pattern for a size: an all-zero size writes nothing and each zero dimension is left
        /// out, which PrintTemplate_Image.Load reads back as 0.
        /// </summary>
        protected void SaveSize(StreamWriter file, int indent, string tagName, Size size)
        {
            int width = size.Width;
            int height = size.Height;

            if (width == 0 && height == 0)
            {
                return;
            }

            WriteStartTag(file, indent, tagName);
            if (width != 0)
            {
                WriteWholeTag(file, indent + 1, "width", width);
            }
            if (height != 0)
            {
                WriteWholeTag(file, indent + 1, "height", height);
            }
            WriteEndTag(file, indent, tagName);
        }

        /// <summary>
        /// Alpha is not written, and Font.Load rebuilds the colour fully opaque from the three
        /// channels.
        /// </summary>
        protected void SaveColor(StreamWriter file, int indent, Color color)
        {
            WriteStartTag(file, indent, "color");
            WriteWholeTag(file, indent + 1, "red", color.R);
            WriteWholeTag(file, indent + 1, "green", color.G);
            WriteWholeTag(file, indent + 1, "blue", color.B);
            WriteEndTag(file, indent, "color");
        }
    }

    /// <summary>
    /// Font settings nested under a "font" tag in labels and matrices; its Size is in template
    /// units, and the height drives the drawn size. ExpandableObjectConverter lets a property grid
    /// show these properties as an expandable sub-item of their owner.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PrintTemplate_Font : PrintTemplate_base
    {
        private string _fontName;
        private Size _size;
        private Color _color;
        private int _rotation;

        public string FontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }

        public System.Drawing.Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public System.Drawing.Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public int Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        /// <summary>
        /// An empty size and black are what a new label or matrix starts with.
        /// </summary>
        public PrintTemplate_Font()
        {
            Size = new Size();
            Color = Color.Black;
        }
        /// <summary>
        /// Width and height fall back to 0 when absent or not numeric. "name", the three "color"
        /// channels and "rotation" must be present, or Load throws. A channel outside 0 to 255
        /// makes Color.FromArgb throw ArgumentException.
        /// </summary>
        public override void Load(System.Xml.XmlNode node)
        {
            FontName = GetXmlNodeValue(node["name"]);
            int width, height;
            try
            {
                width = Convert.ToInt32(GetXmlNodeValue(node["width"]));
            }
            catch
            {
                width = 0;
            }
            try
            {
                height = Convert.ToInt32(GetXmlNodeValue(node["height"]));
            }
            catch
            {
                height = 0;
            }
            Size = new Size(width, height);
            int red = Convert.ToInt32(GetXmlNodeValue(node["color"]["red"]));
            int green = Convert.ToInt32(GetXmlNodeValue(node["color"]["green"]));
            int blue = Convert.ToInt32(GetXmlNodeValue(node["color"]["blue"]));
            Color = Color.FromArgb(red, green, blue);
            Rotation = Convert.ToInt32(GetXmlNodeValue(node["rotation"]));
        }

        /// <summary>
        /// Unlike SaveSize, width and height are always written, even when 0.
        /// </summary>
        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "font");
            WriteWholeTag(file, indent + 1, "name", FontName);
            WriteWholeTag(file, indent + 1, "width", Size.Width);
            WriteWholeTag(file, indent + 1, "height", Size.Height);
            SaveColor(file, indent + 1, Color);
            WriteWholeTag(file, indent + 1, "rotation", Rotation);
            WriteEndTag(file, indent, "font");
        }

        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    /// <summary>
    /// Shared base for the text elements: position, font, their common Load and Save, and DrawText.
    /// Subclasses pick the text and wrap Save in their own tag.
    /// </summary>
    public abstract class PrintTemplate_Label : PrintTemplate_base
    {
        private string _name;
        private Point _position;
        private PrintTemplate_Font _font;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public System.Drawing.Point Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public PrintTemplate_Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public PrintTemplate_Label()
        {
            Position = new Point();
            Font = new PrintTemplate_Font();
        }

        /// <summary>
        /// Example: Position (10, 20), both ratios 2 and Margins at (5, 5) give left 5 + 20 = 25
        /// and top 5 + 40 = 45. A font height of 10 scales to 20, and 20 * 3 / 5 gives 12, used as
        /// the size in points. Convert.ToInt32 rounds halves to even.
        /// </summary>
        protected void DrawText(Graphics g, string Text, bool Selected)
        {
            int LeftPosition = this.Position.X;
            int TopPosition = this.Position.Y;
            LeftPosition = Margins.X + Convert.ToInt32(Convert.ToSingle(LeftPosition) * PrintTemplate_base.RatioX);
            TopPosition = Margins.Y + Convert.ToInt32(Convert.ToSingle(TopPosition) * PrintTemplate_base.RatioY);

            int Height = Convert.ToInt32(Convert.ToSingle(Font.Size.Height) * PrintTemplate_base.RatioY);
            // Integer division truncates before the float conversion, so Height 1 gives 0, which
            // the next line raises to 1 so the Font constructor never gets a zero size.
            float FontHeight = Height * 3 / 5;
            if (FontHeight < 1) FontHeight = 1;
            Font FileFont = new Font(Font.FontName, FontHeight);
            SolidBrush brush = new SolidBrush(Font.Color);
            // The text turns by Font.Rotation degrees about its own top-left corner. Assigning
            // g.Transform replaces any transform the Graphics had, and ResetTransform afterwards
            // leaves identity rather than the caller's transform.
            System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix();
            rotation.RotateAt(Font.Rotation, new Point(LeftPosition, TopPosition));
            g.Transform = rotation;
            g.DrawString(Text, FileFont, brush, LeftPosition, TopPosition);
            if (Selected)
            {
                using (Pen pen = GetSelectedItemPen())
                {
                    // Drawn while the rotation is still set, so the box turns with the text; its
                    // size comes from MeasureString, truncated by ToSize.
                    g.DrawRectangle(pen, new Rectangle(new Point(LeftPosition, TopPosition), g.MeasureString(Text, FileFont).ToSize()));
                }
            }
            g.ResetTransform();
            FileFont.Dispose();
            brush.Dispose();
        }
        /// <summary>
        /// A missing position reads as (0, 0), but a missing "font" element hands null to
        /// Font.Load, which throws.
        /// </summary>
        public override void Load(System.Xml.XmlNode node)
        {
            Position = LoadPoint(node["position"]);
            Font.Load(node["font"]);
        }

        /// <summary>
        /// Writes only the inner position and font tags, one level deeper than indent, so each
        /// subclass's tags at indent enclose them.
        /// </summary>
        public override void Save(System.IO.StreamWriter file, int indent)
        {
            SavePoint(file, indent + 1, "position", Position);
            Font.Save(file, indent + 1);
        }
    }

    /// <summary>
    /// A picture file drawn into a scaled rectangle, stored under "draw_image" with a name, a
    /// position and a size.
    /// </summary>
    public class PrintTemplate_Image : PrintTemplate_base
    {
        private string _name;
        private string _imageName;
        private Point _position;
        private Size _size;

        /// <summary>
        /// Must be set before Render; while it is null the path becomes the folder separator
        /// followed by just the image name.
        /// </summary>
        public string PrintTemplatesFolder;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        public Point Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public PrintTemplate_Image()
        {
            Position = new Point();
            Size = new Size();
        }

        public override void Load(System.Xml.XmlNode node)
        {
            // "name" is required; without it Load throws before position and size are read.
            ImageName = GetXmlNodeValue(node["name"]);
            Position = LoadPoint(node["position"]);
            // A zero width or height, which SaveSize leaves out, reads back as 0.
            int width, height;
            try
            {
                width = Convert.ToInt32(GetXmlNodeValue(node["size"]["width"]));
            }
            catch
            {
                width = 0;
            }
            try
            {
                height = Convert.ToInt32(GetXmlNodeValue(node["size"]["height"]));
            }
            catch
            {
                height = 0;
            }
            Size = new Size(width, height);
        }

        /// <summary>
        /// The path joins folder and name, e.g. "C:\t" and "logo.png" give "C:\t\logo.png". Width
        /// and height scale by the ratios, and the position also gets the margin added, so a saved
        /// size left out as 0 gives a rectangle 0 wide or high.
        /// </summary>
        public override void Render(Graphics g, Card CardToPrint, bool selected)
        {
            Image ToPrint = CardRenderer.GetImage(PrintTemplatesFolder + Path.DirectorySeparatorChar + ImageName);

            int Width = Convert.ToInt32(Size.Width * PrintTemplate_base.RatioX);
            int Height = Convert.ToInt32(Size.Height * PrintTemplate_base.RatioY);
            int LeftPosition = Convert.ToInt32(Position.X * PrintTemplate_base.RatioX) + Margins.X;
            int TopPosition = Convert.ToInt32(Position.Y * PrintTemplate_base.RatioY) + Margins.Y;

            Rectangle TheRectangle = new Rectangle(LeftPosition, TopPosition, Width, Height);
            g.DrawImage(ToPrint, TheRectangle);

            if (selected)
            {
                g.DrawRectangle(GetSelectedItemPen(), new Rectangle(LeftPosition, TopPosition, Width, Height));
            }
        }

        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "draw_image");
            WriteWholeTag(file, indent + 1, "name", ImageName);
            SavePoint(file, indent + 1, "position", Position);
            SaveSize(file, indent + 1, "size", Size);
            WriteEndTag(file, indent, "draw_image");
        }
    }

    /// <summary>
    /// Grid of a card's password characters. Position is the first cell's top-left corner,
    /// CharsOffset is the step between neighbouring cells, and the font size gives each cell's box.
    /// </summary>
    public class PrintTemplate_Matrix : PrintTemplate_base
    {
        private string _name;
        private Point _position;
        private Point _charsOffset;
        private PrintTemplate_Font _font;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public System.Drawing.Point Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public System.Drawing.Point CharsOffset
        {
            get { return _charsOffset; }
            set { _charsOffset = value; }
        }
        public PrintTemplate_Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public PrintTemplate_Matrix()
        {
            Position = new Point();
            CharsOffset = new Point();
            Font = new PrintTemplate_Font();
        }

        public override void Load(System.Xml.XmlNode node)
        {
            Position = LoadPoint(node["starting_position"]);
            // A zero offset, which SavePoint leaves out, reads back as 0.
            CharsOffset = LoadPoint(node["chars_offset"]);
            Font.Load(node["font"]);
        }

        /// <summary>
        /// Scaling follows DrawText, but here the scaled font width and height also form a box per
        /// cell, and the StringFormat centres each character in it.
        /// </summary>
        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            int LeftPosition = Position.X;
            int TopPosition = Position.Y;
            LeftPosition = Margins.X + Convert.ToInt32(Convert.ToSingle(LeftPosition) * PrintTemplate_base.RatioX);
            TopPosition = Margins.Y + Convert.ToInt32(Convert.ToSingle(TopPosition) * PrintTemplate_base.RatioY);
            float OffsetYSize = Convert.ToSingle(CharsOffset.Y) * PrintTemplate_base.RatioY;
            float OffsetXSize = Convert.ToSingle(CharsOffset.X) * PrintTemplate_base.RatioX;
            int Height = Convert.ToInt32(Convert.ToSingle(Font.Size.Height) * PrintTemplate_base.RatioY);
            int Width = Convert.ToInt32(Convert.ToSingle(Font.Size.Width) * PrintTemplate_base.RatioX);
            float FontHeight = Height * 3 / 5;
            if (FontHeight < 1) FontHeight = 1;
            Font FileFont = new Font(Font.FontName, FontHeight);
            SolidBrush brush = new SolidBrush(Font.Color);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            // Cells run row by row: the column is ii % Columns and the row is ii / Columns. With 4
            // columns, CharsOffset (30, 40), ratios 1 and start (10, 10), cell 6 is column 2, row
            // 1, at x = 70 and y = 50. Content needs at least Matrix.Cells entries, and the (int)
            // casts truncate rather than round.
            for (int ii = 0; ii < CardToPrint.Matrix.Cells; ii++)
            {
                string drawString = CardToPrint.PasswordMatrix.Content[ii].ToString();
                int x = (int)((ii % CardToPrint.Matrix.Columns) * OffsetXSize + LeftPosition);
                int y = (int)((ii / CardToPrint.Matrix.Columns) * OffsetYSize + TopPosition);
                System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix();
                // The pivot is the cell centre.
                rotation.RotateAt(Font.Rotation, new Point(x + Width / 2, y + Height / 2));
                g.Transform = rotation;
                g.DrawString(drawString, FileFont, brush, new Rectangle(x, y, Width, Height), format);
                g.ResetTransform();
            }
            // Drawn after ResetTransform, so the outline is not rotated. With 12 cells, 4 columns
            // and a scaled offset of 40, its height is 12 * 40 / 4 = 120, three rows.
            if (selected)
            {
                int TotalWidth = (int)(CardToPrint.Matrix.Columns * OffsetXSize);
                int TotalHeight = (int)(CardToPrint.Matrix.Cells * OffsetYSize / CardToPrint.Matrix.Columns);
                using (Pen pen = GetSelectedItemPen())
                {
                    g.DrawRectangle(pen, new Rectangle(LeftPosition, TopPosition, TotalWidth, TotalHeight));
                }
            }
            FileFont.Dispose();
            brush.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// A matrix writes its own tag and stores its position as "starting_position"; points at
        /// the origin are left out by SavePoint.
        /// </summary>
        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "matrix");
            SavePoint(file, indent + 1, "starting_position", Position);
            SavePoint(file, indent + 1, "chars_offset", CharsOffset);
            Font.Save(file, indent + 1);
            WriteEndTag(file, indent, "matrix");
        }
    }

    /// <summary>
    /// Draws the card's ID as text and saves under "card_id".
    /// </summary>
    public class PrintTemplate_CardId : PrintTemplate_Label
    {
        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            DrawText(g, CardToPrint.ID.ToString(), selected);
        }

        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "card_id");
            base.Save(file, indent);
            WriteEndTag(file, indent, "card_id");
        }
    }

    /// <summary>
    /// Draws the fixed caption "ID:" and saves under "card_id_text".
    /// </summary>
    public class PrintTemplate_CardIdText : PrintTemplate_Label
    {
        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            DrawText(g, "ID:", selected);
        }

        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "card_id_text");
            base.Save(file, indent);
            WriteEndTag(file, indent, "card_id_text");
        }
    }

    /// <summary>
    /// Draws the card's SecureCode string and saves under "secure_code".
    /// </summary>
    public class PrintTemplate_SecureCode : PrintTemplate_Label
    {
        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            DrawText(g, CardToPrint.SecureCode, selected);
        }

        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "secure_code");
            base.Save(file, indent);
            WriteEndTag(file, indent, "secure_code");
        }
    }

    /// <summary>
    /// Draws the fixed caption "Secure code:" and saves under "secure_code_text".
    /// </summary>
    public class PrintTemplate_SecureCodeText : PrintTemplate_Label
    {
        public override void Render(System.Drawing.Graphics g, Card CardToPrint, bool selected)
        {
            DrawText(g, "Secure code:", selected);
        }

        public override void Save(System.IO.StreamWriter file, int indent)
        {
            WriteStartTag(file, indent, "secure_code_text");
            base.Save(file, indent);
            WriteEndTag(file, indent, "secure_code_text");
        }
    }
}
