namespace ZALDEDEX.Data.Style
{
    public enum HorizontalAlignment
    {
        Left,    Center, Right
    }
}
