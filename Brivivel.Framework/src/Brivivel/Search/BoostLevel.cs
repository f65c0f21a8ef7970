namespace Brivivel.Search
{
    /// <summary>
    /// How much a query clause weighs: each level doubles the weight of the one below (Level0 is
    /// 1). The short names are the same levels.
    /// </summary>
    public enum BoostLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,

        L3 = Level3,
        L5 = Level5,

        /// <summary>
        /// Above the ordinary weight.
        /// </summary>
        Higher = Level4
    }
}
