/*
 * Plain holder for a string Data, a string ErrorMessage and a System.Net.WebException, each
 * exposed through a property with no checks or links between them.
 */
namespace Microsoft.Common
{
    /// <summary>
    /// 类型的返回方法
    /// </summary>
    public class HttpResult
    {
        private string _Data;

        private string _ErrorMessage;

        private System.Net.WebException _Error;

        public string Data { get => _Data; set => _Data = value; }
        public string ErrorMessage { get => _ErrorMessage; set => _ErrorMessage = value; }
        public System.Net.WebException Error { get => _Error; set => _Error = value; }
    }
}
