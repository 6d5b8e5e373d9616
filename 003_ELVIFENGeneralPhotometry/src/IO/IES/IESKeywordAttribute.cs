using System;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Marks a member with its IES keyword; the keyword text is the name of an IESKeyword member.
    /// </summary>
    public class IESKeywordAttribute : Attribute
    {
        public IESKeywordAttribute(string keyword, IESKeywordContain contain, string description)
        {
            Keyword = (IESKeyword)Enum.Parse(typeof(IESKeyword), keyword, true);
            Contain = contain;
            Description = description;
        }

        public IESKeyword Keyword { get; private set; }
        public IESKeywordContain Contain { get; private set; }
        public string Description { get; private set; }
    }
}
