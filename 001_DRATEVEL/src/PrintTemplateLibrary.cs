/*
 * Keeps one shared collection of print templates, loaded from every ".xml" file in a folder. It is
 * reached through CreateLibrary or GetLibrary and walked by index or foreach.
 */
using System;
using System.IO;
using System.Collections;

namespace DRATEVEL
{
    public class PrintTemplateLibrary : IEnumerable
    {
        private static PrintTemplateLibrary _printTemplateLibrary = null;

        /// <summary>
        /// The first call builds and stores the library; later calls return that one, so their
        /// folder argument has no effect.
        /// </summary>
        public static PrintTemplateLibrary CreateLibrary(string PrintTemplateFolder)
        {
            if (_printTemplateLibrary != null)
            {
                return _printTemplateLibrary;
            }

            return _printTemplateLibrary = new PrintTemplateLibrary(PrintTemplateFolder);
        }

        /// <summary>
        /// Returns null until CreateLibrary has run.
        /// </summary>
        public static PrintTemplateLibrary GetLibrary()
        {
            return _printTemplateLibrary;
        }

        private string _printTemplateFolder;
        public string PrintTemplateFolder
        {
            get { return _printTemplateFolder; }
            set { _printTemplateFolder = value; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
        
        private System.Collections.ArrayList _items;
        /// <summary>
        /// Loads at once; a direct constructor call builds a separate library that GetLibrary does
        /// not return.
        /// </summary>
        public PrintTemplateLibrary(string PrintTemplateFolder)
        {
            this.PrintTemplateFolder = PrintTemplateFolder;
            _items = new System.Collections.ArrayList();
            LoadTemplates();
        }

        private void LoadTemplates()
        {
            // A missing folder throws here. A template that fails to load throws out of its
            // constructor, so no library is stored.
            System.String[] files = Directory.GetFiles(PrintTemplateFolder, "*.xml");
            foreach (System.String file in files)
            {
                PrintTemplate template = new PrintTemplate(file);
                Add(template);
            }
        }

        public void Add(PrintTemplate template)
        {
            _items.Add(template);
        }

        public PrintTemplate this[int index]
        {
            get { return (PrintTemplate)_items[index]; }
        }

        public int Count
        {
            get
            {
                return _items.Count;
            }
        }
    }

}
