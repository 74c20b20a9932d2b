namespace Peekaboo
{
    /// <summary>
    /// One tag in the library's master list with the number of people using it; a tag whose count
    /// drops to zero stays in the list.
    /// </summary>
    public class Tag
    {
        public string Name { get; private set; }
        public int NumUses { get; private set; }

        public Tag(string name)
        {
            Name = name;
            NumUses = 1;
        }

        public void AddUse()
        {
            NumUses++;
        }

        public void RemoveUse()
        {
            if (NumUses > 0)
                NumUses--;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
