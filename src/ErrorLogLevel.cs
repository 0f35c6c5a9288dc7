namespace Gartetix.GartetixX.Log
{
    /// <summary>
    /// How serious a logged entry is.
    /// </summary>
    public enum ErrorLogLevel
    {
        Warn,
        Error
    }
}
