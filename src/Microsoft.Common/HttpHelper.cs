/*
 * Wraps HttpWebRequest for simple HTTP calls. Select sends query values either in the URL or as a
 * JSON-style object in a POST body, and returns an HttpResult that carries the body or the error.
 * Insert posts XML built from a Hashtable as a form field named data and returns the response
 * text. Private helpers build the query string, the XML and the JSON-style body, and read a
 * response into a string using its declared character set. ConvertToSQLResult turns an HttpResult
 * into a SQLResult by parsing the body only when no error was recorded. Each call makes a fresh
 * request and closes its response in a finally block, and no state is shared between calls.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Security;
using System.Web;
using Microsoft.AjaxJsonEx;

namespace Microsoft.Common
{
    /// <summary>
    /// 统一 Http操作帮助类。如：get，put，post，delete等。
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 查询请求
        /// </summary>
        /// <param name="_url">请求URL</param>
        /// <param name="_httpQuery">传递参数类型是Hashtable，也可以直接是字符串</param>
        /* POST的时候把数据放在请求流中，而不是直接拼在Url上。
 
        原因：
        Post请求虽然理论上来说是服务器端对URL进行解析获取请求参数，但是ASP.Net并没有这样工作。
        might get you past the 2048-character limit, because the URL is the limiting factor in those cases.反之如果url太长就传送请求流里
        */
        /// <param name="_parametersMode">提交参数方式</param>
        /// <returns></returns>
        public static HttpResult Select(string _url, object _httpQuery, RequestParameterMode _parametersMode = RequestParameterMode.Url)
        {
            string requestURL = _httpQuery != null && _parametersMode != RequestParameterMode.Post ? (_httpQuery is Hashtable ? GetUrl(_url, _httpQuery as Hashtable) : _url + "?" + _httpQuery) : _url;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            HttpResult result = new HttpResult();
            try
            {
                request = (HttpWebRequest)WebRequest.Create(requestURL);
                // Only Post mode writes a body. Url mode sends the request with the default method
                // and no body.
                if (_parametersMode == RequestParameterMode.Post)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.Method = "post";
                    string strJsonParameters = "";
                    if (_httpQuery is Hashtable)
                    {
                        // A Hashtable is turned into a JSON-style object string. Any other
                        // non-null value is sent through ToString, and null sends an empty body.
                        strJsonParameters = ConvertToJsonParameters(_httpQuery as Hashtable);
                    }
                    else
                    {
                        strJsonParameters = _httpQuery != null ? _httpQuery.ToString() : "";
                    }
                    Stream dataStream = request.GetRequestStream();
                    StreamWriter streamWriter = new StreamWriter(dataStream, Encoding.UTF8);
                    streamWriter.Write(strJsonParameters);
                    // Closing the writer flushes the text into the request stream and closes it.
                    // This has to happen before GetResponse, or the body would not be fully sent.
                    streamWriter.Close();
                }
                response = (HttpWebResponse)request.GetResponse();
                result.Data = ConvertResponseToString(response);
            }
            catch (WebException ex)
            {
                // WebException.Response is non-null only when the server actually answered. For a
                // connection failure it is null, ErrorMessage stays null, and only Error is set.
                response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // For a 500 status the server's response body becomes the error message.
                        // Other statuses use the exception's own message.
                        result.ErrorMessage = ConvertResponseToString(response);
                    }
                    else result.ErrorMessage = ex.Message;
                }
                // Error is set for every caught WebException, and ConvertToSQLResult keys off it.
                // Exceptions other than WebException are not caught and propagate to the caller.
                result.Error = ex;
            }
            finally
            {
                // Runs on both the success path and the error path, so a response taken from the
                // exception is closed as well.
                if (response != null) response.Close();
            }

            return result;
        }


        /// <summary>
        ///单个插入数据
        /// </summary>
        /// <param name="_destUrl">将数据插入到的Url</param>
        /// <param name="_httpData">需要上传的数据</param>
        /// <param name="_className"></param>
        /// <returns></returns>
        public static string Insert(string _destUrl, Hashtable _httpData, string _className)
        {
            // Builds the XML with _className as the root element and an XML declaration, then
            // posts it through the string overload.
            string xmlData = ConvertHttpDataToXml(_httpData, _className);
            return Insert(_destUrl, xmlData);
        }

        public static string Insert(string _destUrl, string _xmlData)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            string result = null;
            try
            {
                // 此句非常重要，否则可能后，除了英文外其他内容都会显示乱码。
                _destUrl = Uri.EscapeUriString(_destUrl);

                request = (HttpWebRequest)WebRequest.Create(_destUrl);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                // The XML is escaped as a form value under the name data. Example: "<a>1</a>"
                // becomes "data=%3Ca%3E1%3C%2Fa%3E", whose UTF-8 bytes set ContentLength.
                string postDataStr = "data=" + Uri.EscapeDataString(_xmlData);
                byte[] bytes = Encoding.UTF8.GetBytes(postDataStr);
                request.ContentLength = bytes.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                response = (HttpWebResponse)request.GetResponse();
                result = ConvertResponseToString(response);
            }
            catch (WebException webEx)
            {
                response = webEx.Response as HttpWebResponse;
                // A 500 response body is returned as the normal result, so callers cannot tell it
                // apart from success by the return value alone. Any other WebException is
                // rethrown.
                if (response != null && response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    result = ConvertResponseToString(response);
                }
                else throw;
            }
            finally
            {
                if (response != null) response.Close();
            }
            return result;
        }
        /// <summary>
        /// 将http请求返回值转为为SQLResult
        /// </summary>
        public static SQLResult<T> ConvertToSQLResult<T>(HttpResult _httpResult) where T : class, new()
        {
            SQLResult<T> result = new SQLResult<T>();
            result.ErrMessage = _httpResult.ErrorMessage;
            result.Tag = _httpResult.Error;
            // Data is parsed only when no error was recorded. On failure it keeps its default of
            // null, while ErrMessage and Tag carry the failure.
            if (_httpResult.Error == null) result.Data = new ScriptData(_httpResult.Data).GetObject(typeof(T), false) as T;
            return result;
        }

        private static string GetUrl(string _url, Hashtable _httpQuery)
        {
            string param = "";
            foreach (string key in _httpQuery.Keys)
            {
                // Builds pairs in the Hashtable's enumeration order, which is not guaranteed. A
                // null value becomes an empty string. Example: {a:1, b:"x y"} gives "&a=1&b=x%20y"
                // before the leading "&" is removed.
                param += "&" + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(Convert.ToString(_httpQuery[key]));
            }
            if (param != "") param = param.Substring(1);
            // An empty Hashtable leaves the URL unchanged, with no trailing "?".
            if (param == "")
                return _url;
            else return _url + "?" + param;
        }

        //将HttpData转换为XML
        private static string ConvertHttpDataToXml(Hashtable _httpData, string _className)
        {
            StringBuilder data = new StringBuilder();
            // A null class name emits neither the declaration nor a root element. Recursive calls
            // depend on this so that nested tables produce only their child elements.
            if (_className != null)
            {
                data.Append("<?xml version='1.0' encoding='utf-8'?>");
                data.Append("<" + _className + ">");
            }
            foreach (string key in _httpData.Keys)
            {
                if (!(_httpData[key] is Hashtable))
                {
                    // Values are escaped with SecurityElement.Escape, but keys are used as element
                    // names without escaping. Example: {Name:"a&b"} with class "User" gives
                    // "<User><Name>a&amp;b</Name></User>" after the declaration.
                    data.AppendFormat("<{0}>{1}</{0}>", key, SecurityElement.Escape(Convert.ToString(_httpData[key])));
                }
                else
                {
                    // A nested Hashtable becomes child elements inside an element named by its
                    // key, to any depth.
                    string hashData = ConvertHttpDataToXml((System.Collections.Hashtable)_httpData[key], null);
                    data.AppendFormat("<{0}>{1}</{0}>", key, hashData);
                }
            }
            if (_className != null)
            {
                data.Append("</" + _className + ">");
            }
            return data.ToString();
        }
        private static string ConvertResponseToString(HttpWebResponse _response)
        {
            Stream dataStream = null;
            StreamReader streamReader = null;
            StringBuilder responseData = new StringBuilder();
            // The decoder comes from the response's declared character set, so text is read in
            // whatever encoding the server reports.
            Encoding encoding = System.Text.Encoding.GetEncoding(_response.CharacterSet);

            try
            {
                dataStream = _response.GetResponseStream();
                streamReader = new StreamReader(dataStream, encoding);
                Char[] buffer = new Char[256];
                Int32 count = 0;
                // Reads in 256-character chunks until Read returns 0, which marks the end of the
                // stream.
                while ((count = streamReader.Read(buffer, 0, buffer.Length)) > 0)
                {
                    responseData.Append(buffer, 0, count);
                }
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
                if (dataStream != null)
                    dataStream.Close();
            }
            return responseData.ToString();
        }

        private static string ConvertToJsonParameters(Hashtable _httpQuery)
        {
            StringBuilder strParam = new StringBuilder();
            foreach (Object key in _httpQuery.Keys)
            {
                // Each pair becomes ",'key':'value'", with both parts escaped by
                // JavaScriptStringEncode and wrapped in single quotes. Example: {a:"1", b:"x"}
                // gives ",'a':'1','b':'x'".
                strParam.AppendFormat(",'{0}':'{1}'", HttpUtility.JavaScriptStringEncode(Convert.ToString(key)), HttpUtility.JavaScriptStringEncode(Convert.ToString(_httpQuery[key])));
            }
            string param = strParam.ToString();
            if (!string.IsNullOrEmpty(param))
            {
                param = param.Substring(1);
            }
            // The leading comma is removed before wrapping, and an empty Hashtable yields "{}".
            return "{" + param + "}";

        }
    }


    /// <summary>
    /// 提交参数方式
    /// </summary>
    public enum RequestParameterMode
    {
        /// <summary>
        /// 参数拼在Url上
        /// </summary>
        Url,
        /// <summary>
        /// 参数放在请求流中
        /// </summary>
        Post
    }

    /// <summary>
    /// 关于SQL相应结果
    /// </summary>
    /// <typeparam name="M"></typeparam>
    [Serializable]
    public class SQLResult<M>
    {
        /// <summary>
        /// ConvertToSQLResult stores the WebException in Tag, or null on success.
        /// </summary>
        object m_tag;
        M m_data = default(M);
        /// <summary>
        /// Both start as null. ConvertToSQLResult fills only ErrMessage, so ErrKey stays null
        /// unless it is set elsewhere.
        /// </summary>
        string m_errKey = null, m_errMessage = null;

        public SQLResult() { }

        [DataMember]
        public M Data { get { return m_data; } set { m_data = value; } }
        public object Tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// 错误标题
        /// </summary>
        [DataMember]
        public string ErrKey { get { return m_errKey; } set { m_errKey = value; } }
        /// <summary>
        /// 错误具体描述
        /// </summary>
        [DataMember]
        public string ErrMessage { get { return m_errMessage; } set { m_errMessage = value; } }


    }
}
