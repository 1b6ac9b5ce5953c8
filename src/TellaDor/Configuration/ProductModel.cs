namespace TellaDor.Configuration
{
    /// <summary>
    /// What the launched product has.
    /// </summary>
    public static class ProductModel
    {
        public static bool HasDeformableSurface { get; set; }
    }
}
