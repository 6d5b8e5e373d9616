/*
 * Lets an EulumdatItem description be attached to code as an attribute. Each constructor passes
 * its arguments unchanged to the matching EulumdatItem constructor and keeps the result in Item,
 * so a text or number is parsed exactly as for a directly built item.
 */
using System;

namespace ELVIFEN.GeneralPhotometry.IO
{
	public class EulumdatItemAttribute : Attribute
    {
        private EulumdatItem _item;
        public EulumdatItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }

        public EulumdatItemAttribute(string item, string designation)
        {
            Item = new EulumdatItem(item, designation);
        }
        public EulumdatItemAttribute(int itemnumber, string designation)
        {
            Item = new EulumdatItem(itemnumber, designation);
        }

        public EulumdatItemAttribute(string item, string designation, int maxcharacters)
        {
            Item = new EulumdatItem(item, designation, maxcharacters);
        }
        public EulumdatItemAttribute(int itemnumber, string designation, int maxcharacters)
        {
            Item = new EulumdatItem(itemnumber, designation, maxcharacters);
        }

        public EulumdatItemAttribute(int itemnumber, string designation, int maxcharacters, int digits)
        {
            Item = new EulumdatItem(itemnumber, designation, maxcharacters, digits);
        }
	}
}
