/*
 * Wraps an ADFilterActiveCard.Type as a combo box entry whose Name is the localized label for that
 * choice. The type is fixed at construction because its setter is private, and Type returns the
 * enum value the entry stands for.
 */
using System;

namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// An un-attached copy of class FilterSecurityGroupComboBoxItem, so it can be easily reused.
    /// </summary>
    class FilterActiveCardComboBoxItem
    {
        private ADFilterActiveCard.Type _type;

        public string Name
        {
            get
            {
                switch (Type)
                {
                    case ADFilterActiveCard.Type.DontCare:
                        return i18n.GetText("(no filter)");
                    case ADFilterActiveCard.Type.Any:
                        return i18n.GetText("(any active card)");
                    case ADFilterActiveCard.Type.No:
                        return i18n.GetText("(no active card)");
                    default:
                        // Any value outside the three declared members, such as an integer cast to
                        // the enum, shows the localized "error" label.
                        return i18n.GetText("error");
                }
            }
        }
        public ADFilterActiveCard.Type Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public FilterActiveCardComboBoxItem(ADFilterActiveCard.Type type) 
        {
            Type = type;
        }
    }
}
