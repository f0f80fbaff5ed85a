namespace ObveRia
{
    /// <summary>
    /// An entry of a list: shown by its Name, standing for its Value.
    /// </summary>
    public class comboBoxItem
    {
        public string Name { get; set; }

        public long Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
