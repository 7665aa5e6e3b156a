/*
 * Builds one encrypted XML request for a processing code and reads back the matching response,
 * keeping key material between the two calls in instance fields. A caller sets PCODE, bDATA and
 * ClientVersion, calls GenerateRequest, may frame the text with ConvertReqData, then passes the
 * reply to ParseResponse. ParseResponse needs the sKey left by GenerateRequest to decode DATA and
 * DISPLAY. It also stores NKEY and overwrites pcode. A later GenerateRequest for PCODE_ICTXN or
 * PCODE_IDTXN builds its session key from that stored NKEY, so those codes rely on an earlier
 * ParseResponse on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using EBTAX;


namespace TalvoZo
{
    public class TVApiSpec
    {
        byte[] bData;
        byte[] respData;
        string postContent = String.Empty;
        string sKey = String.Empty;
        string CdKey = String.Empty;
        string pcode = String.Empty;
        string key = String.Empty;
        string data = String.Empty;
        string mac = String.Empty;
        string clientVersion = String.Empty;
        string respNKey = String.Empty;
        string respDataString = String.Empty;
        string respRcode = String.Empty;
        string respDesc = String.Empty;
        string respDisplay = String.Empty;

        public TVApiSpec()
        {

        }

        /// <summary>
        /// A new CdKey is made on every call. sKey comes from respNKey for the transaction codes
        /// and is newly generated otherwise. KEY carries sKey under CdKey, while DATA and MAC both
        /// use sKey, and MAC covers clientVersion plus a trailing NUL byte.
        /// </summary>
        public string GenerateRequest()
        {
            try
            {
                //generate cd key
                CdKey = TripleDES.CreateCDkey();

                if (pcode == CultureInfo.PCODE_ICTXN || pcode == CultureInfo.PCODE_IDTXN)
                {
                    //message 中一併傳遞
                    sKey = TripleDES.Decrypt3DES2HexString(respNKey, CdKey);//to desK
                }
                else
                {
                    sKey = TripleDES.GenerateKey();
                }

                //generate NKEY/KEY/DATA/MAC
                key = TripleDES.Encrypt3DES(TripleDES.FromHexString(sKey), CdKey);
                data = TripleDES.Encrypt3DES(bData, sKey);
                mac = TripleDES.Encrypt3DES(Encoding.ASCII.GetBytes(clientVersion + "\0"), sKey);

                //MSG
                string reqMsg = String.Format("<MSG_REQ><KEY>{0}</KEY><PCODE>{1}</PCODE><DATA>{2}</DATA><MAC>{3}</MAC></MSG_REQ>", key, pcode, data, mac);

                // Only the returned message keeps these values. sKey and CdKey stay set because
                // ParseResponse needs sKey.
                key=String.Empty;
                data=String.Empty;
                mac = String.Empty;
                return reqMsg;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "-ApiSpec.GenerateRequest");
            }
        }

        /// <summary>
        /// Prefixes the ASCII text with its length as two big-endian bytes; for example, 300
        /// characters give 0x01 then 0x2C. Only lengths up to 65535 fit, because the cast truncates
        /// the high byte.
        /// </summary>
        public byte [] ConvertReqData(string reqData)
        {
            try
            {
                int iLen = reqData.Length;
                byte[] bReqData = new byte[2 + iLen];
                bReqData[0] = (byte)(iLen >> 8);
                bReqData[1] = (byte)(iLen % 256);
                Encoding.ASCII.GetBytes(reqData).CopyTo(bReqData,2);

                return bReqData;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "-ApiSpec.ConvertReqData");

            }
        
        }

        public byte[] ParseResponse(string postContent)
        {
            try
            {

                XmlDocument respDoc = new XmlDocument();
                // With no resolver, no external resources referenced by the reply are fetched
                // while loading it.
                respDoc.XmlResolver = null;
                respDoc.LoadXml(postContent);

                //parse NKEY
                XmlNodeList tagNodes = respDoc.GetElementsByTagName("NKEY");
                // Each tag must appear exactly once anywhere in the document. A missing NKEY ends
                // with the message "element <NKEY> Count: 0-ApiSpec.ParseResponse". Fields parsed
                // before a failure keep their new values.
                if (tagNodes.Count == 1)
                {
                    respNKey = tagNodes[0].InnerXml;
                }
                else
                {
                    throw new System.Exception(@"element <NKEY> Count: " + tagNodes.Count);
                }

                //parse PCODE
                tagNodes = respDoc.GetElementsByTagName("PCODE");
                if (tagNodes.Count == 1)
                {
                    // Replaces the PCODE set by the caller, which changes how the next
                    // GenerateRequest picks its key.
                    pcode = tagNodes[0].InnerXml;
                }
                else
                {
                    throw new System.Exception(@"element <PCODE> Count: " + tagNodes.Count);
                }

                //parse DATA
                tagNodes = respDoc.GetElementsByTagName("DATA");
                if (tagNodes.Count == 1)
                {
                    respDataString = TripleDES.Decrypt3DES2String(tagNodes[0].InnerXml, sKey);
                }
                else
                {
                    throw new System.Exception(@"element <DATA> Count: " + tagNodes.Count);
                }

                //parse RCODE
                tagNodes = respDoc.GetElementsByTagName("RCODE");
                if (tagNodes.Count == 1)
                {
                    respRcode = tagNodes[0].InnerXml;
                }
                else
                {
                    throw new System.Exception(@"element <RCODE> Count: " + tagNodes.Count);
                }

                //parse RCODE_DESC
                tagNodes = respDoc.GetElementsByTagName("RCODE_DESC");
                if (tagNodes.Count == 1)
                {
                    respDesc = tagNodes[0].InnerXml;
                    // RCODE_DESC is hex text read as UTF-16 little-endian; unlike DISPLAY, it is
                    // not decrypted with sKey.
                    respDesc = Encoding.Unicode.GetString(TripleDES.FromHexString(respDesc));
                }
                else
                {
                    throw new System.Exception(@"element <RCODE_DESC> Count: " + tagNodes.Count);
                }

                //parse DISPLAY
                tagNodes = respDoc.GetElementsByTagName("DISPLAY");
                if (tagNodes.Count == 1)
                {
                    respDisplay = tagNodes[0].InnerXml;
                    respDisplay = Encoding.Unicode.GetString(TripleDES.FromHexString(TripleDES.Decrypt3DES2HexString(respDisplay, sKey)));
                }
                else
                {
                    throw new System.Exception(@"element <DISPLAY> Count: " + tagNodes.Count);
                }

                // The decoded DATA text is itself hex, and it is turned here into the returned
                // bytes.
                respData = TripleDES.FromHexString(respDataString);
                return respData;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "-ApiSpec.ParseResponse");

            }
        }

        public string PCODE { get{return pcode;} set{pcode = value;} }
        public byte[] bDATA { get { return bData; } set { bData = value; } }
        public string ClientVersion { set { clientVersion = value; } }
        public string RepNKey { get { return respNKey; } }
        public string SessionKey { get { return sKey; } }
        public byte[] RepData { get { return respData; } }
        public string RepDataStr { get { return respDataString; } }
        public string RepRcode { get { return respRcode; } }
        public string RepDesc { get { return respDesc; } set { respDesc = value; } }

        public string RepDisplay { get { return respDisplay; } }


    }
}
