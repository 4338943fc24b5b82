using System;

namespace DRATEVEL
{/// <summary>
 /// Base class for objects that keep a reference to the main API object.
 /// </summary>
    public class DratevelObject
    {
        #region Properties

        /// <summary>
        /// The main API object.
        /// </summary>
        private SNAPI _dratevel;
        /// <summary>
        /// The main API object.
        /// </summary>
        protected SNAPI Dratevel
        {
            get { return _dratevel; }
            private set { _dratevel = value; }
        }

        #endregion

        /// <summary>
        /// Constructor that assigns the main API object.
        /// </summary>
        public DratevelObject(SNAPI dratevel)
        {
            Dratevel = dratevel;
        }
    }
}
