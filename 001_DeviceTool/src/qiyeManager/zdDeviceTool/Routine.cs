/*
 * Posts registration fields as a form to the URL configured in appSettings and returns the
 * response body decoded as UTF-8.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace zdDeviceTool
{
    /// <summary>
    /// 与设备注册服务器的交互
    /// </summary>
    public static class Routine
    {
        /// <summary>
        /// 把字段以表单提交到注册服务器(App.config 中的 RegisterServerUrl), 返回服务器的JSON应答
        /// </summary>
        public static string RegisterDevice(Dictionary<string, string> data)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (KeyValuePair<string, string> field in data)
            {
                form[field.Key] = field.Value;
            }
            using (WebClient client = new WebClient())
            {
                // UploadValues sends the form as a urlencoded POST and blocks until the reply
                // arrives. Network and HTTP errors surface as WebException.
                return Encoding.UTF8.GetString(client.UploadValues(ConfigurationManager.AppSettings["RegisterServerUrl"], form));
            }
        }
    }
}
