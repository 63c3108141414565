using System.Runtime.Serialization.Formatters.Binary;

namespace Microsoft.Common
{
    /// <summary>
    /// 自定义的扩展
    /// </summary>
    public class CustomExtension
    {

    }
}
