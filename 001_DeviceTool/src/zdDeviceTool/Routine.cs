using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;

namespace zdDeviceTool
{
    /// <summary>
    /// 与设备注册服务器的交互
    /// </summary>
    public static class Routine
    {
        /// <summary>
        /// 把字段提交到注册服务器(App.config 中的 RegisterServerUrl), 返回服务器的JSON应答
        /// </summary>
        public static string RegisterDevice(Dictionary<string, string> data)
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = client.PostAsync(ConfigurationManager.AppSettings["RegisterServerUrl"], new FormUrlEncodedContent(data)).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
