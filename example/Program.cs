namespace Example
{
    /// <summary>
    /// Plays the engine's part for each scene: builds it as Unity loads one, pumps frames, plays the
    /// devices and outside programs, and prints what the project's code computed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            TerrainExample.Run();
            VehicleExample.Run();
            DashboardExample.Run();
            EnvironmentExample.Run();
        }
    }
}
