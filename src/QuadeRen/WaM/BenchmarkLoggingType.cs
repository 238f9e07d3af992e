/*
 * Names four logging levels with explicit integer values zero to three.
 */
using System.Xml.Serialization;

namespace QuadeRen.WaM
{
    public enum BenchmarkLoggingType
    {
        None = 0,
        TimingsOnly = 1,
        ErrorsOnly = 2,
        FullDetail = 3
    }
}
