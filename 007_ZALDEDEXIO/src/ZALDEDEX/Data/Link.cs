namespace ZALDEDEX.Data
{
    public struct Link
    {
        public string Target;
        public object Irjendwat;

        public Link(string target, object irjendwat)
        {
            Target = target;
            Irjendwat = irjendwat;
        }

        public Link(string target) : this(target, null)
        {
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
