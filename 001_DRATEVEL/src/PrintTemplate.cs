/*
 * Holds one card print layout: a background file name plus six lists of positioned elements, read
 * from and written to an XML file with a "print" root. Load parses the file, then LoadObjects
 * walks the root's children in document order. Each recognised element goes to a Create method,
 * which names it, appends it to its list and lets the element read its own node. Save writes the
 * same tags back one kind at a time. Render lazily builds a CardRenderer for the file's folder and
 * hands it this template, and Load and Save both drop the cached renderer so its folder follows
 * the file.
 */
using System.IO;
using System.Xml;
using System.Drawing;

namespace DRATEVEL
{
    public class PrintTemplate
    {
        /// <summary>
        /// Cached for the folder of XmlFileName; null means the next Render must build it again.
        /// </summary>
        private CardRenderer _renderer;

        /// <summary>
        /// Per-kind counters used only to number default names. They are incremented before use, so
        /// the first matrix is "Matrix 1". They are never reset, so a second Load on the same
        /// instance continues the numbering.
        /// </summary>
        private int _matrixIndex;
        private int _secureCodeTextIndex;
        private int _secureCodeIndex;
        private int _cardIdTextIndex;
        private int _cardIdIndex;
        private int _drawImagesIndex;

        private string _backgroundFilename;
        private string _xmlFileName;

        private System.Collections.Generic.List<PrintTemplate_Matrix> _matrixes;
        private System.Collections.Generic.List<PrintTemplate_CardId> _cardIds;
        private System.Collections.Generic.List<PrintTemplate_CardIdText> _cardIdTexts;
        private System.Collections.Generic.List<PrintTemplate_SecureCode> _secureCodes;
        private System.Collections.Generic.List<PrintTemplate_SecureCodeText> _secureCodeTexts;
        private System.Collections.Generic.List<PrintTemplate_Image> _images;

        private string _name;

        protected CardRenderer Renderer
        {
            get { return _renderer; }
            set { _renderer = value; }
        }

        public string BackgroundFilename
        {
            get { return _backgroundFilename; }
            set { _backgroundFilename = value; }
        }

        public string XmlFileName
        {
            get { return _xmlFileName; }
            set { _xmlFileName = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_Matrix> Matrixes
        {
            get { return _matrixes; }
            set { _matrixes = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_SecureCodeText> SecureCodeTexts
        {
            get { return _secureCodeTexts; }
            set { _secureCodeTexts = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_SecureCode> SecureCodes
        {
            get { return _secureCodes; }
            set { _secureCodes = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_CardId> CardIds
        {
            get { return _cardIds; }
            set { _cardIds = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_CardIdText> CardIdTexts
        {
            get { return _cardIdTexts; }
            set { _cardIdTexts = value; }
        }

        public System.Collections.Generic.List<PrintTemplate_Image> Images
        {
            get { return _images; }
            set { _images = value; }
        }

        /// <summary>
        /// Leaves XmlFileName as "", which Save and Render treat as "no file yet".
        /// </summary>
        public PrintTemplate() : this(null)
        {
        }

        /// <summary>
        /// The lists are created before Load because Load appends to them. A null name gives an
        /// empty template; a file that cannot be read or parsed makes the constructor throw.
        /// </summary>
        public PrintTemplate(string FileName)
        {
            Matrixes = new System.Collections.Generic.List<PrintTemplate_Matrix>();
            CardIds = new System.Collections.Generic.List<PrintTemplate_CardId>();
            CardIdTexts = new System.Collections.Generic.List<PrintTemplate_CardIdText>();
            SecureCodes = new System.Collections.Generic.List<PrintTemplate_SecureCode>();
            SecureCodeTexts = new System.Collections.Generic.List<PrintTemplate_SecureCodeText>();
            Images = new System.Collections.Generic.List<PrintTemplate_Image>();
            if (FileName != null)
            {
                Load(FileName);
            }
            else
            {
                XmlFileName = "";
            }
        }

        /// <summary>
        /// Only the text of the first child is returned. An absent element passes null and throws
        /// NullReferenceException, and an empty element has no first child and throws too.
        /// </summary>
        protected string GetXmlNodeValue(System.Xml.XmlNode node)
        {
            return node.FirstChild.Value;
        }

        /// <summary>
        /// Every Create method follows this pattern: bump its own counter, build a default name
        /// from it, append the element so Save and Render see it, and return it for the caller to
        /// fill.
        /// </summary>
        public PrintTemplate_Matrix CreateMatrix()
        {
            PrintTemplate_Matrix element = new PrintTemplate_Matrix();
            element.Name = "Matrix " + (++_matrixIndex).ToString();
            Matrixes.Add(element);
            return element;
        }

        public PrintTemplate_SecureCodeText CreateSecureCodeText()
        {
            PrintTemplate_SecureCodeText element = new PrintTemplate_SecureCodeText();
            element.Name = "Secure Code Text " + (++_secureCodeTextIndex).ToString();
            SecureCodeTexts.Add(element);
            return element;
        }

        public PrintTemplate_SecureCode CreateSecureCode()
        {
            PrintTemplate_SecureCode element = new PrintTemplate_SecureCode();
            element.Name = "Secure Code " + (++_secureCodeIndex).ToString();
            SecureCodes.Add(element);
            return element;
        }

        public PrintTemplate_CardIdText CreateCardIdText()
        {
            PrintTemplate_CardIdText element = new PrintTemplate_CardIdText();
            element.Name = "Card Id Text " + (++_cardIdTextIndex).ToString();
            CardIdTexts.Add(element);
            return element;
        }

        public PrintTemplate_CardId CreateCardId()
        {
            PrintTemplate_CardId element = new PrintTemplate_CardId();
            element.Name = "Card Id " + (++_cardIdIndex).ToString();
            CardIds.Add(element);
            return element;
        }

        public PrintTemplate_Image CreateImage()
        {
            PrintTemplate_Image element = new PrintTemplate_Image();
            element.Name = "Image " + (++_drawImagesIndex).ToString();
            Images.Add(element);
            return element;
        }

        /// <summary>
        /// Child names not in the switch, including "background_filename", are skipped. Elements
        /// are appended to the current lists rather than replacing them, so loading into a template
        /// that already holds elements keeps those as well.
        /// </summary>
        public void LoadObjects(System.Xml.XmlNode xmlNode)
        {
            foreach (System.Xml.XmlNode node in xmlNode)
            {
                switch (node.Name)
                {
                    case "matrix":
                        {
                            PrintTemplate_Matrix m = CreateMatrix();
                            m.Load(node);
                        } break;
                    case "secure_code_text":
                        {
                            PrintTemplate_SecureCodeText m = CreateSecureCodeText();
                            m.Load(node);
                        } break;
                    case "secure_code":
                        {
                            PrintTemplate_SecureCode m = CreateSecureCode();
                            m.Load(node);
                        } break;
                    case "card_id_text":
                        {
                            PrintTemplate_CardIdText m = CreateCardIdText();
                            m.Load(node);
                        } break;
                    case "card_id":
                        {
                            PrintTemplate_CardId m = CreateCardId();
                            m.Load(node);
                        } break;
                    case "draw_image":
                        {
                            PrintTemplate_Image m = CreateImage();
                            m.Load(node);
                        } break;
                }
            }
        }

        /// <summary>
        /// Needs a "print" root with a non-empty "background_filename". Without either,
        /// GetXmlNodeValue throws after XmlFileName has changed but before any element is read. An
        /// element failing midway leaves the earlier ones already added.
        /// </summary>
        public void Load(string XmlFileName)
        {
            this.XmlFileName = XmlFileName;
            // The next Render builds a renderer for the new file's folder.
            Renderer = null;

            //read xml file
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external resources the file refers to, such as a DTD, are not
            // fetched while loading.
            doc.XmlResolver = null;

            doc.Load(XmlFileName);

            System.Xml.XmlNode nodePrint = doc["print"];

            BackgroundFilename = GetXmlNodeValue(nodePrint["background_filename"]);

            LoadObjects(nodePrint);

            // Set last, from the path alone, e.g. "C:\cards\Gold.xml" gives "Gold".
            Name = System.IO.Path.GetFileNameWithoutExtension(XmlFileName);
        }

        /// <summary>
        /// A null argument reuses the current file. An empty one, as on a template never loaded or
        /// saved, falls back to Name plus ".xml", e.g. "Gold.xml", relative to the working
        /// directory, and that name is also stored.
        /// </summary>
        public void Save(string XmlFileName)
        {
            if (XmlFileName == null)
            {
                XmlFileName = this.XmlFileName;
            }
            if (XmlFileName.Length == 0)
            {
                XmlFileName = this.XmlFileName = Name + ".xml";
            }

            StreamWriter file = new StreamWriter(XmlFileName);
            PrintTemplate_base.WriteStartTag(file, 0, "print");
            PrintTemplate_base.WriteWholeTag(file, 1, "background_filename", BackgroundFilename);
            // Kinds are written grouped in a fixed order, card ids first and images last. After a
            // reload, elements keep their order within a kind but not their interleaving across
            // kinds.
            foreach (PrintTemplate_CardId label in CardIds)
            {
                label.Save(file, 1);
            }
            foreach (PrintTemplate_CardIdText label in CardIdTexts)
            {
                label.Save(file, 1);
            }
            foreach (PrintTemplate_SecureCode label in SecureCodes)
            {
                label.Save(file, 1);
            }
            foreach (PrintTemplate_SecureCodeText label in SecureCodeTexts)
            {
                label.Save(file, 1);
            }
            foreach (PrintTemplate_Matrix matrix in Matrixes)
            {
                matrix.Save(file, 1);
            }
            foreach (PrintTemplate_Image image in Images)
            {
                image.Save(file, 1);
            }
            PrintTemplate_base.WriteEndTag(file, 0, "print");

            file.Close();

            // The written path becomes current, and the renderer is dropped so the next Render
            // uses that file's folder.
            this.XmlFileName = XmlFileName;
            Renderer = null;
        }

        public void Render(Card card, Graphics g, Rectangle margins)
        {
            // The renderer is built from the folder of the current file, again after each Load or
            // Save; a template never saved has no folder.
            if (Renderer == null)
            {
                Renderer = new CardRenderer(XmlFileName.Length == 0 ? "" : System.IO.Path.GetDirectoryName(XmlFileName));
            }
            Renderer.Render(this, card, g, margins);
        }
    }
}
