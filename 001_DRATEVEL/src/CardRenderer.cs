/*
 * Draws a card onto a Graphics surface from a print template. Render stores the canvas, margins
 * and card, draws the template's background stretched over the margins, then has each template
 * element draw itself, one category after another. Background files go through a static cache
 * shared by every renderer and keyed by full path, so a file is loaded once until RemoveImage
 * disposes it. The margins and scale ratios are static members of PrintTemplate_base, set during
 * Render before any element draws.
 */
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace DRATEVEL
{
    public class CardRenderer
    {
        private static Hashtable _images = new Hashtable();
        public static System.Collections.Hashtable Images
        {
            get { return _images; }
        }

        private Graphics _canvas;
        private Rectangle _margins;
        private Card _cardToPrint;

        private Image _image;

        private string _printTemplatesFolder;
        protected string PrintTemplatesFolder
        {
            get { return _printTemplatesFolder; }
            set { _printTemplatesFolder = value; }
        }

        protected Card CardToPrint
        {
            get { return _cardToPrint; }
            set { _cardToPrint = value; }
        }

        protected Graphics Canvas
        {
            get { return _canvas; }
            set { _canvas = value; }
        }
        protected Rectangle Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        /// <summary>
        /// Compared by reference with each element in Render; only that same object gets true as
        /// its third Render argument.
        /// </summary>
        public PrintTemplate_base SelectedItem;

        private Image _backgroundImage;

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; }
        }
        private float RatioX;
        private float RatioY;

        
        /// <summary>
        /// Stretches the background over the whole margins rectangle and records the scale from
        /// image pixels to margin units: margins of 600x400 over an image of 1200x800 give 0.5 for
        /// both ratios.
        /// </summary>
        protected void DrawBackgroundImage(string Filename)
        {
            Image image = GetImage(PrintTemplatesFolder + Path.DirectorySeparatorChar + Filename);

            // With no background file, nothing is drawn and the template ratios fall back to 1.
            if (image == null)
            {
                PrintTemplate_base.RatioX = 1;
                PrintTemplate_base.RatioY = 1;

                RatioX = 1;
                RatioY = 0;

                return;
            }

            PrintTemplate_base.RatioX = (float)PrintTemplate_base.Margins.Width / (float)image.Width;
            PrintTemplate_base.RatioY = (float)PrintTemplate_base.Margins.Height / (float)image.Height;

            Canvas.DrawImage(image, PrintTemplate_base.Margins);

        }

        /// <summary>
        /// Disposes the cached Image and drops it, so a later GetImage reads the file again; a path
        /// that is not cached is ignored.
        /// </summary>
        public static void RemoveImage(string Path)
        {
            // The same full path that GetImage keys the cache on.
            Path = System.IO.Path.GetFullPath(Path);
            if (Images.ContainsKey(Path))
            {
                Image image = (Image)Images[Path];
                image.Dispose();
                Images.Remove(Path);
            }
        }

        /// <summary>
        /// A cached path returns the same Image object each time. A missing file gives null rather
        /// than an exception and is not cached, so a file created later is still found.
        /// </summary>
        public static Image GetImage(string Path)
        {
            Path = System.IO.Path.GetFullPath(Path);

            if (Images.ContainsKey(Path))
            {
                return (Image)Images[Path];
            }
            if (!File.Exists(Path))
            {
                return null;
            }
            Image image = Image.FromFile(Path);
            Images.Add(Path, image);

            return image;
        }

        public CardRenderer(string PrintTemplatesFolder)
        {
            this.PrintTemplatesFolder = PrintTemplatesFolder;
        }

        public void Render(PrintTemplate template, Card card, Graphics g, Rectangle margins)
        {
            Canvas = g;


            // Set before DrawBackgroundImage, which reads these margins to compute the ratios.
            PrintTemplate_base.Margins = margins;
            CardToPrint = card;
            // Drawn first so the elements paint over it, and so the ratios are set before any
            // element renders.
            DrawBackgroundImage(template.BackgroundFilename);

            // Categories draw in this fixed order, so a later category covers an earlier one where
            // they overlap.
            foreach (PrintTemplate_CardId cardId in template.CardIds)
            {
                cardId.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, cardId));
            }

            foreach (PrintTemplate_CardIdText cardIdText in template.CardIdTexts)
            {
                cardIdText.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, cardIdText));
            }

            foreach (PrintTemplate_SecureCode secureCode in template.SecureCodes)
            {
                secureCode.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, secureCode));
            }

            foreach (PrintTemplate_SecureCodeText secureCodeText in template.SecureCodeTexts)
            {
                secureCodeText.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, secureCodeText));
            }
            foreach (PrintTemplate_Matrix matrix in template.Matrixes)
            {
                matrix.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, matrix));
            }
            foreach (PrintTemplate_Image image in template.Images)
            {
                // Image elements need the folder to find their files, so each one receives it just
                // before it renders.
                image.PrintTemplatesFolder = PrintTemplatesFolder;
                image.Render(Canvas, CardToPrint, object.ReferenceEquals(SelectedItem, image));
            }
        }
    }
}
