using System.Runtime.Serialization;

namespace IXVANOR.Analytics
{
    /// <summary>
    /// The data of an analytics reply: the server only acknowledges, so it carries nothing.
    /// </summary>
    [DataContract]
    public class DataAnalyticsResponse
    {
    }
}
