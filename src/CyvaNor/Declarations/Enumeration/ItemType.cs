namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Equipment slots; the values index UserData.equipItems.
    /// </summary>
    public enum ItemType
    {
        Weapon  = 0,
        Armor   = 1,
        Helmet  = 2,
        Mount   = 3,
    }
}
