namespace Dortetia.FragenControls.Gruppen
{
    /// <summary>
    /// One row of the group list: the group's ID (0 = all questions) and its name.
    /// </summary>
    public class GruppenItem
    {
        public GruppenItem(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
