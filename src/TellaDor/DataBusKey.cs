namespace TellaDor
{
    /// <summary>
    /// The values the vehicle publishes on the data bus for the dashboard.
    /// </summary>
    public enum DataBusKey
    {
        IgnitionKey,
        EngineRunning,
        Velocity,
        FillRate,
        Retarder,
        RetarderPedal,
        Breakdown,
        HandBrake,
        LoadDumpBrake,
        TurtleMode,
        DeadmanPedal,
        FloatingMode,
        AutoSpeedMode,
        IsSpeedSetActive,
        TargetSpeedInKmH,
        AutomaticGear,
        FLWheelMode,
        MotionWheelCurrentAngle,
        Lift,
        MassLoaded,
        FullBeamLights,
        BeamLights,
        FrontFogLights,
        RearFogLights,
        LeftBlinkerLights,
        RightBlinkerLights,
        WarningLights
    }
}
