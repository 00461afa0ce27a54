/*
 * Builds a machine fingerprint from a disk drive model and the MAC address of an IP-enabled
 * network adapter, each cut down to letters and digits, and sends it in HTTP GET calls to a
 * licensing service. isOfficialVer sends the fingerprint with the code read from the local
 * data.acc file, and RegisterSoft sends it with the user's details. Both return true only when the
 * response body is exactly "true". getDateTime returns the raw body of a separate service call,
 * and Write saves text to a file.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;

namespace SOLVOVIK.Common
{
    /// <summary>
    /// All members are static, and the class keeps no state of its own.
    /// </summary>
    public class LicensesCode
    {
        //获取硬盘型号和mac
        public static string GetListens()
        {
            // The result has the form "MODEL123|001A2B3C4D5E". Either half is empty when no drive
            // or no IP-enabled adapter is found.
            return GetHDIndex() + "|" + GetMacAddress();
        }
 
        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileContent">文件内容</param>
        /// <param name="encoding">编码方式</param>
        public static void Write(string filePath, string fileContent, Encoding encoding)
        {
            // Passing false overwrites an existing file instead of appending, and a missing file
            // is created.
            using (StreamWriter streamWriter = new StreamWriter(filePath, false, encoding))
            {
                streamWriter.Write(fileContent);
                streamWriter.Close();
            }
        }

        /// <summary>
        /// 查询授权是否成功
        /// </summary>
        /// <returns></returns>
        public static bool isOfficialVer()
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            string strResult = "";
            try
            {
                // GetListensCode runs before any request is made and reads a local file. If that
                // file is missing, it throws an IOException, which the WebException handler does
                // not catch, so the exception reaches the caller.
                string url = "http://www.licensing.example/service/get/PermissionsNew.aspx?mc=" + GetListens() + "&ocodeid=" + GetListensCode() + "&type=YLWS";
                request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
                // This is a process-wide setting, so later requests also stop sending the Expect:
                // 100-continue header.
                ServicePointManager.Expect100Continue = false;
                using (response = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream streams = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(streams, Encoding.GetEncoding("utf-8")))
                        {
                            strResult = reader.ReadToEnd();
                            // The comparison is exact and case-sensitive, so a body of "True", or
                            // "true" followed by a newline, gives false.
                            if (strResult.Equals("true"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught, which covers connection failures, timeouts and
                // error statuses. After one, the method returns false.
                Debug.WriteLine(ex.Message);
            }
            // The response is closed here only if one was assigned. On the success path, the using
            // block has already disposed it.
            if (response != null)
            {
                response.Close();
            }
            return false;
        }
        public static String getDateTime()
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            string strResult = "";
            try
            {
                string url = "http://www.licensing.example/service/get/getTime.aspx";
                request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
                ServicePointManager.Expect100Continue = false;
                using (response = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream streams = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(streams, Encoding.GetEncoding("utf-8")))
                        {
                            strResult = reader.ReadToEnd();
                            if (strResult.Equals("true"))
                            {
                                return strResult;
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                Debug.WriteLine(ex.Message);
            }
            if (response != null)
            {
                response.Close();
            }
            // Returns the body as read, or an empty string if a WebException was thrown before the
            // body was read.
            return strResult;
        }
        //注册授权
        public static bool RegisterSoft(String officialId, String sName, String sPhone, String smail, String qq)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            string strResult = "";
            try
            {
                // Each value is appended to the query as given. Unlike isOfficialVer, this call
                // sends the fingerprint but not the stored code.
                string url = "http://www.licensing.example/service/get/RegisterSoftNew.aspx?mc=" + GetListens() + "&serialid=" + officialId + "&sname=" + sName + "&sphone=" + sPhone + "&smail=" + smail + "&qq=" + qq + "&type=YLWS";
                request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
                ServicePointManager.Expect100Continue = false;
                using (response = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream streams = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(streams, Encoding.GetEncoding("utf-8")))
                        {
                            strResult = reader.ReadToEnd();
                            if (strResult.Equals("true"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                Debug.WriteLine(ex.Message);
            }
            if (response != null)
            {
                response.Close();
            }
            return false;
        }
        //获取授权码
        public static string GetListensCode()
        {
            string strResult = "";
            //读取写入文件
            using (StreamReader sr = new StreamReader(Application.StartupPath + @"\System\data.acc", Encoding.GetEncoding("iso-8859-1")))
            {
                strResult = sr.ReadToEnd();
                sr.Close();
            }
            return strResult;
        }

        //取硬盘型号
        public static string GetHDIndex()
        {
            String strHDInfo = "";
            ManagementClass mc = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection col = mc.GetInstances();
            // Each drive overwrites the previous value, so when there are several drives, the last
            // one enumerated is used.
            foreach (ManagementObject mo in col)
            {
                strHDInfo = (string)mo.Properties["Model"].Value;
            }
            if (!strHDInfo.Equals(""))
            {
                // Filtering is skipped when no model was found, and the empty string is returned
                // as is.
                strHDInfo = GetLettersAndDigits(strHDInfo);
            }
            return strHDInfo;
        }

        //取网卡mac地址
        public static string GetMacAddress()
        {
            String strMacAddress = "";
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection col = mc.GetInstances();
            foreach (ManagementObject mo in col)
            {
                // Adapters without IP enabled are disposed and skipped. The loop stops at the
                // first enabled adapter, so the order WMI returns decides which MAC is used.
                if ((bool)mo["IPEnabled"])
                {//取mac
                    strMacAddress = mo["MacAddress"].ToString();
                    break;
                }
                mo.Dispose();
            }
            if (!strMacAddress.Equals(""))
            {
                strMacAddress = GetLettersAndDigits(strMacAddress);
            }
            return strMacAddress;
        }
        //去特殊字符只保留数字字母
        private static string GetLettersAndDigits(string str)
        {
            // IgnoreCase lets [a-z] match capitals too, and each match is a single character. For
            // example, "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E".
            string patt = @"[a-z]|\d";
            Regex reg = new Regex(patt, RegexOptions.IgnoreCase);
            MatchCollection mc = reg.Matches(str);
            string mcstr = "";

            foreach (Match m in mc)
            {
                if (!string.IsNullOrEmpty(m.Value))
                {
                    mcstr += m.Value;
                }
            }
            return mcstr;
        }
    }
}
