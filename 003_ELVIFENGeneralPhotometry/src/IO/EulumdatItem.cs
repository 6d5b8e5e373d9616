/*
 * Holds one numbered entry, such as "26a", with a description, optional length limits and a line.
 * The text is split into a number and a letter subnumber, and entries sort by a zero-padded key
 * built from both. Setting Item parses the text into ItemNumber and ItemSubnumber. Setting
 * ItemNumber on an entry with no text fills Item from the number, so either constructor path
 * leaves both forms set. CompareTo and Compare order entries by ItemString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ELVIFEN.GeneralPhotometry.IO
{
	public class EulumdatItem : IComparable<EulumdatItem>, IComparer<EulumdatItem>
    {
        private string _item = "";
        public string Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;

                // Parsing happens only while ItemNumber is still -1. Later assignments to Item
                // change the text but keep the number and subnumber from the first parse.
                if (ItemNumber < 0)
                {
                    int count = -1;

                    // The first lowercase letter is cut out and the rest parsed, so "26a" gives
                    // ItemNumber 26 and ItemSubnumber 1. Text that still fails to parse, such as
                    // "26ab" or "26A", leaves both numbers unchanged.
                    if (Regex.IsMatch(_item, "[a-z]"))
                    {
                        Match m = Regex.Match(_item, "[a-z]");

                        if (int.TryParse(_item.Remove(m.Index, m.Length), out count))
                        {
                            ItemSubnumber = AlphabetNumber(m.Value);
                            ItemNumber = count;
                        }
                    }
                    else
                    {
                        if (int.TryParse(_item, out count))
                        {
                            ItemNumber = count;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pads number_subnumber with leading zeros to seven characters so that string order
        /// follows number order: 26 and 1 give "00026_1", which sorts after "00002_0".
        /// </summary>
        public string ItemString
        {
            get
            {
                string item = ItemNumber.ToString() + "_" + ItemSubnumber.ToString();
                while (item.Length < 7)
                {
                    item = "0" + item;
                }
                return item;
            }
        }
        public override string ToString()
        {
            return ItemString;
        }

        /// <summary>
        /// Maps a letter to its alphabet position counted from startnumber, ignoring case: "a" and
        /// "A" give 1, "c" gives 3.
        /// </summary>
        private int AlphabetNumber(string letter, int startnumber = 1)
        {
            return (char.ToUpper(letter[0]) - 'A') + startnumber;
        }

        private int _itemnumber = -1;
        public int ItemNumber
        {
            get
            {
                return _itemnumber;
            }
            set
            {
                _itemnumber = value;

                // Fills the text only when none is set. For a non-negative number the Item setter
                // then sees ItemNumber already set and does not parse the text back.
                if (string.IsNullOrEmpty(Item))
                {
                    Item = _itemnumber.ToString();
                }
            }
        }

        private int _itemsubnumber = 0;
        public int ItemSubnumber
        {
            get
            {
                return _itemsubnumber;
            }
            set
            {
                _itemsubnumber = value;
            }
        }

        private string _designation;
        public string Designation
        {
            get
            {
                return _designation;
            }
            set
            {
                _designation = value;
            }
        }

        private int _maxcharacters;
        public int MaxCharacters
        {
            get
            {
                return _maxcharacters;
            }
            set
            {
                _maxcharacters = value;
            }
        }
        private int _digits;
        public int Digits
        {
            get
            {
                return _digits;
            }
            set
            {
                _digits = value;
            }
        }

        private int _line;
        public int Line
        {
            get
            {
                return _line;
            }
            set
            {
                _line = value;
            }
        }

		public EulumdatItem()
		{
		}

		public EulumdatItem(string item, string designation)
            :this()
        {
            Item = item;
            Designation = designation;
        }
		public EulumdatItem(int itemnumber, string designation) : this()
		{
			ItemNumber = itemnumber;
			Designation = designation;
		}

        public EulumdatItem(string item, string designation, int maxcharacters)
            : this(item, designation)
        {
            MaxCharacters = maxcharacters;
        }
        public EulumdatItem(int itemnumber, string designation, int maxcharacters)
            : this(itemnumber, designation)
        {
            MaxCharacters = maxcharacters;
        }

        public EulumdatItem(int itemnumber, string designation, int maxcharacters, int digits)
            : this(itemnumber, designation, maxcharacters)
        {
            Digits = digits;
        }
		#region IComparable

		public int CompareTo(EulumdatItem other)
		{
			return Compare(this, other);
		}

		/// <summary>
		/// Neither argument may be null, since ItemString is read from both; the result is the
		/// comparison of the padded texts.
		/// </summary>
		public int Compare(EulumdatItem x, EulumdatItem y)
		{
			return x.ItemString.CompareTo(y.ItemString);
		}
		#endregion
	}
}
