/*
 * Validates and sends SMS messages through an HTTP gateway whose URL, credentials, customer number
 * and rate come from the injected global settings. IsAddressValid strips formatting characters and
 * accepts only numbers that have a +, 00 or 0 prefix followed by digits. SendFreeFormNotification
 * can redirect a message to a test recipient from the app settings and normalizes the number. It
 * then hands the number and text to a HttpSms object run on a new thread, which requests the
 * prepared URL and only logs the outcome.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text;
using log4net;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Handles sending of SMS notifications. Samples of accepted numbers:
	/// 
	/// +49...
	/// 0049...
	/// 0123/4567890 &gt;&gt; 01234567890
	/// (0123)4567890 &gt;&gt; 01234567890
	/// </summary>
    public class CommunicationManagerSMS4DESupport : ICommunicationManagerSmsSupport
    {
        private static ILog log = LogManager.GetLogger(typeof(CommunicationManagerSMS4DESupport));

        private IMessageTemplateManager messageTemplateManager;
        public IMessageTemplateManager MessageTemplateManager
        {
            set { messageTemplateManager = value; }
        }

        private CalsaVel.Support.IGlobalSettings globalSettings;
        public CalsaVel.Support.IGlobalSettings GlobalSettings
        {
            set { this.globalSettings = value; }
        }

		public String TransformAddress(String _rawAddress)
		{
			throw new Exception("The method or operation is not implemented.");
		}

        /// <summary>
        /// Formatting characters are removed first, so "(0123)4567890" and "0123/456 7890" are both
        /// checked as "01234567890". A number passes only when the rest after its +, 00 or 0 prefix
        /// parses as a 64-bit integer: "+49171..." and "0049171..." pass, while "+0171", "00049..."
        /// and "12345" fail. A remainder that is empty, contains letters or is too long for Int64
        /// fails in the parse.
        /// </summary>
        public bool IsAddressValid(String _address)
        {
            //Remove illegal sam. values from String
            _address = _address.Replace("(", String.Empty);
            _address = _address.Replace(")", String.Empty);
            _address = _address.Replace("/", String.Empty);
            _address = _address.Replace(" ", String.Empty);

            //Check whether start of number includes the implicitly used prefix for country or operator
            if (_address.StartsWith("+"))
            {
                _address = _address.Substring(1);

                if (_address.StartsWith("0"))
                {
                    return false;
                }

                try
                {
                    long d =  Int64.Parse(_address);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Tested before the single-0 case, because every 00 number also starts with 0.
                if (_address.StartsWith("00"))
                {
                    _address = _address.Substring(2);

                    if (_address.StartsWith("0"))
                    {
                        return false;
                    }

                    try
                    {
                        long d =  Int64.Parse(_address);
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (_address.StartsWith("0"))
                    {
                        try
                        {
                            long d =  Int64.Parse(_address);
                        }
                        catch
                        {
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
            }
        }

        public void SendFreeFormNotification(string _to, string _body)
        {
            this.SendFreeFormNotification(_to, _body, String.Empty);
        }

        /// <summary>
        /// Synchronized locks the instance for the length of the method, but that covers only
        /// number cleanup and thread start. The HTTP call runs afterwards on its own thread, so
        /// gateway requests can overlap, and the method returns before the message is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendFreeFormNotification(string _to, string _body, string _from)
        {
            // Convert.ToBoolean returns false for a missing setting and throws FormatException for
            // text other than true or false. The redirect happens only when test mode is on and a
            // test recipient is configured.
            if (Convert.ToBoolean(ConfigurationManager.AppSettings["testMode"]) && ConfigurationManager.AppSettings["testModeSmsRecipient"] != null)
            {
                _to = ConfigurationManager.AppSettings["testModeSmsRecipient"];
            }

            string toPhone = _to.Replace("(", "");
            toPhone = toPhone.Replace(")" , "");
            toPhone = toPhone.Replace("/", "");
            toPhone = toPhone.Replace(" ", "");
            // Unlike IsAddressValid, this also removes the plus sign, so "+49 (171) 123" becomes
            // "49171123". A 00 prefix is then cut, which turns "0049171123" into the same value.
            toPhone = toPhone.Replace("+", "");

            if (toPhone.StartsWith("00"))
            {
                toPhone = toPhone.Substring(2);
            }

            _from = _from.Replace("(", "");
            _from = _from.Replace(")", "");
            _from = _from.Replace("/", "");
            _from = _from.Replace(" ", "");
            _from = _from.Replace("+", "");

            if (_from.StartsWith("00"))
            {
                _from = _from.Substring(2);
            }

            // The URL is built here on the caller's thread. Nothing waits for the new thread, so a
            // failed send shows up only in the log.
            HttpSms httpSms = new HttpSms(toPhone, _body, this.globalSettings);
            Thread newThread = new Thread (new ThreadStart(httpSms.SendSmsHttp));
            newThread.Start();
        }

        private class HttpSms
        {
            string url = String.Empty;
            string _smsRecipient = String.Empty;
            string _smsMessage = String.Empty;

            public HttpSms(string __smsRecipient, string __smsMessage, CalsaVel.Support.IGlobalSettings _globalSettings)
            {
                _smsRecipient = __smsRecipient;
                _smsMessage = __smsMessage;
                // A national number has its leading 0 replaced by 49, so "01711234567" is sent as
                // "491711234567". Numbers already stripped to a country code are left as they are.
                if (_smsRecipient.StartsWith("0"))
                {
                    _smsRecipient = "49" + _smsRecipient.Substring(1, _smsRecipient.Length - 1);
                }
                System.Text.Encoding encode = System.Text.Encoding.GetEncoding("ISO-8859-1");
                // Every query value, including user name and password, is URL-encoded as
                // ISO-8859-1, so non-ASCII characters in the text reach the gateway in that byte
                // encoding.
                url = _globalSettings.smsURL + "?handynr=" + System.Web.HttpUtility.UrlEncode(_smsRecipient, encode) + "&text=" + System.Web.HttpUtility.UrlEncode(_smsMessage, encode) + "&user=" + System.Web.HttpUtility.UrlEncode(_globalSettings.smsUsername, encode) + "&pwd=" + System.Web.HttpUtility.UrlEncode(_globalSettings.smsPassword, encode) + "&kdnr=" + System.Web.HttpUtility.UrlEncode(_globalSettings.smsCustomerID, encode) + "&tarif=" + System.Web.HttpUtility.UrlEncode(_globalSettings.smsRate, encode);
            }

            /// <summary>
            /// The reply body is read but never inspected. Any response that GetResponse returns
            /// without throwing counts as success, and WebRequest throws for HTTP error statuses.
            /// On failure the log carries the reply text, which is still empty if the error came
            /// before it was read.
            /// </summary>
            public void SendSmsHttp()
            {
                System.IO.StreamReader streamReader = null;
                String _dataResponse = String.Empty;

                try
                {
                    System.Net.WebRequest wrqMessage = System.Net.WebRequest.Create(url);
                    System.Net.WebResponse wrpResponse = wrqMessage.GetResponse();
                    streamReader = new System.IO.StreamReader(wrpResponse.GetResponseStream());
                    _dataResponse = streamReader.ReadToEnd();

                    log.Info("Sending SMS to " + _smsRecipient + " succeeded!\n Encoded Message: " + System.Web.HttpUtility.UrlEncode(_smsMessage));
                }
                catch (Exception e)
                {
                    log.Error("Sending SMS to " + _smsRecipient + " failed!\n" + _dataResponse, e);
                }
                finally
                {
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                }
            }
        }
    }
}
