/*
 * Parses a line-based server response into named single values, lists and dictionary lines, then
 * offers typed getters over them to subclasses. The string constructor runs DecodeResponse, which
 * splits on CRLF, reads only the lines between the "$PS2:" and ":PS2$" marker lines into three
 * dictionaries, and ends by calling the virtual SetParameters. In SetParameters this class sets
 * Status, StatusMessage and ResponseTicks, and a subclass can read its own fields there through
 * the protected getters. Any exception thrown during decoding or SetParameters is caught and
 * becomes Failed_ServerResponse_ParseFailure with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
    public class ServerResponseDecoder : IServerResponse
    {
        public string responseRaw { get; internal set; }

        // server response decoding
        private string[] lineSplitter;
        /// <summary>
        /// Single values by name; Dictionary.Add throws on a repeated name, which DecodeResponse
        /// turns into a parse failure.
        /// </summary>
        internal Dictionary<string, string> parameterValues;
        /// <summary>
        /// List items in arrival order, keyed by list name; GetKeyValuePairList also reads from
        /// here.
        /// </summary>
        internal Dictionary<string, List<string>> parameterLists;
        /// <summary>
        /// Raw dictionary lines, kept unsplit until GetStringDict splits each one into a key and
        /// its values.
        /// </summary>
        internal Dictionary<string, List<string>> parameterDicts;

        /// <summary>
        /// All three prefixes are two characters long; a name line must be longer than this to
        /// count, so a bare "..", "._" or ".+" line never starts a parameter.
        /// </summary>
        private int fieldPrefixLength;
        private int listPrefixLength;
        private int dictPrefixLength;

        public ServerResponseDecoder(string serverResponse)
        {
            responseRaw = serverResponse;

            // Only the exact empty string takes the else branch; a null argument goes on to
            // DecodeResponse, where Split throws and the catch sets
            // Failed_ServerResponse_ParseFailure.
            if (responseRaw != string.Empty)
            {
                parameterValues = new Dictionary<string, string>();
                parameterLists = new Dictionary<string, List<string>>();
                parameterDicts = new Dictionary<string, List<string>>();

                fieldPrefixLength = @"..".Length;
                listPrefixLength = @"._".Length;
                dictPrefixLength = @".+".Length;

                // Must follow the dictionary setup, since the parse and SetParameters write to and
                // read from them.
                DecodeResponse();
            }
            else
            {
                this.Status = ServerResponseStatus.Failed_NullResponse;
            }
        }

        /// <summary>
        /// Status-only results: the dictionaries stay null and SetParameters never runs, so the
        /// state comes only from the arguments.
        /// </summary>
        public ServerResponseDecoder(ServerResponseStatus serverResponseStatus)
        {
            this.Status = serverResponseStatus;
        }

        public ServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
        {
            this.Status = serverResponseStatus;
            this.StatusMessage = statusMessage;
        }

        public ServerResponseStatus Status { get; internal set; }
        public string StatusMessage { get; internal set; }
        public long ResponseTicks { get; internal set; }

        /// <summary>
        /// parses the parameters from the server response string
        /// </summary>
        /// <remarks>
        /// the server response should be in the following format:
        ///     $PS2:\r\n
        ///     data\r\n
        ///     more data\r\n
        ///     end of data\r\n
        ///     :PS2$\r\n
        /// where:
        ///     $PS2: means the start of the PS2 params
        ///     :PS2$ means the end of the PS2 params
        ///     ..[name]\r\n defines a name parameter, as follows:
        ///     the line following the name parameter is the value of that parameter
        ///     ._[name], indicates a list
        ///     .+[name], indicates a dictionary
        ///     all lines following the list name are separate items in the list
        ///     until another "dot name" defines the next parameter
        /// </remarks>
        protected void DecodeResponse()
        {
            try
            {
                lineSplitter = new string[] { "\r\n" };
                // Only CRLF separates lines, so marker lines must match exactly; a response using
                // bare LF becomes one long line, no start marker is found and no parameter is
                // read.
                string[] serverResponseLines = this.responseRaw.Split(lineSplitter, StringSplitOptions.None);

                int ps2Start = 0, ps2End = 0;

                string nextParam = string.Empty; List<string> currentList = null; List<string> currentDictValuePairs = null;

                for (int i = 0; i < serverResponseLines.Length; i++)
                {
                    string serverResponseLine = serverResponseLines[i];
                    if (ps2Start == 0)
                    {
                        // look for the first parameter start marker
                        if (serverResponseLine == @"$PS2:")
                        {
                            // Storing i + 1 keeps the flag nonzero even when the marker is the
                            // first line (index 0 gives 1); lines before the marker are skipped.
                            ps2Start = (i + 1);
                            continue;
                        }
                    }
                    else if (ps2End == 0)
                    {
                        // parse the parameters until the end is reached
                        if (serverResponseLine == @":PS2$")
                        {
                            // Lines after the end marker are ignored; without an end marker the
                            // loop reads to the last line and still calls SetParameters.
                            ps2End = (i - 1);
                            break;
                        }

                        // A list or dictionary also ends at the next "dot name", as the format
                        // above allows; the prefix tests below then read that name.
                        if ((currentList != null || currentDictValuePairs != null) &&
                            serverResponseLine.Length > this.fieldPrefixLength &&
                            (serverResponseLine.StartsWith(@"..") || serverResponseLine.StartsWith(@"._") || serverResponseLine.StartsWith(@".+")))
                        {
                            nextParam = string.Empty;
                        }

                        // Once a single value's name is pending, every line is taken as data before
                        // any prefix test, so a line starting with "._" or ".+" cannot start a new
                        // parameter. Only a bare ".." line closes it.
                        if (nextParam != string.Empty)
                        {
                            // if in the middle of parsing a param, this should be the value of that parameter
                            if (serverResponseLine == @"..")
                            {
                                // empty field
                                nextParam = string.Empty;
                            }
                            else if (currentList != null)
                            {
                                // List and dictionary names stay pending after their first item,
                                // so later lines keep adding items until a bare ".." line or the
                                // next name.
                                currentList.Add(serverResponseLine);
                            }
                            else if (currentDictValuePairs != null)
                            {
                                currentDictValuePairs.Add(serverResponseLine);
                            }
                            else
                            {
                                // The name is not cleared after its value, so the next line must
                                // be a bare ".." or the end marker; any other line is added under
                                // the same name, Dictionary.Add throws, and the response ends as a
                                // parse failure.
                                this.parameterValues.Add(nextParam, serverResponseLine);
                            }

                            continue;
                        }

                        if (serverResponseLine.Length > this.fieldPrefixLength &&
                            serverResponseLine.StartsWith(@".."))
                        {
                            // this is a single value field (i.e. name/value pair)
                            nextParam = serverResponseLine.Substring(this.fieldPrefixLength);
                            currentList = null;
                            currentDictValuePairs = null;
                            continue;
                        }

                        if (serverResponseLine.Length > this.listPrefixLength &&
                            serverResponseLine.StartsWith(@"._"))
                        {
                            // this is a list
                            nextParam = serverResponseLine.Substring(this.listPrefixLength);
                            currentList = new List<string>();
                            currentDictValuePairs = null;
                            // The list is stored now and filled by later lines; Add throws if the
                            // name was already used for a list, failing the whole parse.
                            this.parameterLists.Add(nextParam, currentList);
                            continue;
                        }

                        if (serverResponseLine.Length > this.dictPrefixLength &&
    serverResponseLine.StartsWith(@".+"))
                        {
                            // this is a dictionary
                            nextParam = serverResponseLine.Substring(this.dictPrefixLength);
                            currentList = null;
                            currentDictValuePairs = new List<string>();
                            this.parameterDicts.Add(nextParam, currentDictValuePairs);
                            continue;
                        }
                    }
                }

                // Runs only when the loop completes without a throw. Because it is reached from
                // the constructor, an override runs before any derived constructor body, and a
                // throw from it is caught below like a parse error.
                SetParameters();
            }
            catch (Exception ex)
            {
                // Overwrites any status SetParameters had already set before throwing.
                this.Status = ServerResponseStatus.Failed_ServerResponse_ParseFailure;
                this.StatusMessage = ex.Message;
            }
        }

        protected bool GetBooleanValue(string parameter)
        {
            string sValue = GetStringValue(parameter);
            bool bValue;
            // bool.TryParse accepts "True" or "false" in any case; missing, empty or other text
            // gives false, so false and absent cannot be told apart.
            if (!string.IsNullOrEmpty(sValue) && bool.TryParse(sValue, out bValue))
            {
                return bValue;
            }

            return false;
        }

        protected bool[] GetBooleanList(string parameter)
        {
            string[] sValueStrings = GetStringList(parameter);

            bool[] bValueList = new bool[sValueStrings.Length];
            for (int i = 0; i < bValueList.Length; i++)
            {
                bool bResult;
                // Unparsable items become false but keep their position, so the array length
                // equals the item count.
                bValueList[i] = Boolean.TryParse(sValueStrings[i], out bResult) ? bResult : false;
            }

            return bValueList;
        }

        protected double[] GetDoubleList(string parameter)
        {
            string[] sValues = GetStringList(parameter);

            double[] doubles = new double[sValues.Length];

            // A fixed en-US culture makes "." the decimal point whatever the machine culture; with
            // NumberStyles.Number, "1,234.5" reads as 1234.5, and unparsable items become 0.
            var ci = new System.Globalization.CultureInfo("en-us");

            for (int i = 0; i < doubles.Length; i++)
            {
                double result;
                doubles[i] = Double.TryParse(sValues[i], System.Globalization.NumberStyles.Number, ci, out result)
                  ? result : 0;
            }

            return doubles;
        }

        protected string GetStringValue(string parameter)
        {
            string sResult;
            if (this.parameterValues.TryGetValue(parameter, out sResult))
            {
                return sResult;
            }

            // A missing name and an empty value both return the empty string.
            return string.Empty;
        }

        protected string[] GetStringList(string parameter)
        {
            List<string> listResult;
            if (this.parameterLists.TryGetValue(parameter, out listResult))
            {
                // ToArray copies, so callers cannot change the stored list; a missing name gives
                // an empty array rather than null.
                return listResult.ToArray();
            }

            return new string[] { };
        }

        protected Guid GetGuidValue(string parameter)
        {
            string sResultGuid = GetStringValue(parameter);
            if (sResultGuid != string.Empty)
            {
                // Malformed text makes the Guid constructor throw FormatException; when called
                // from SetParameters, DecodeResponse's catch turns that into a parse failure.
                return new Guid(sResultGuid);
            }

            return Guid.Empty;
        }

        protected byte[] GetBlobValue(string parameter)
        {
            string encodedBlob = GetStringValue(parameter);

            if (encodedBlob != string.Empty)
            {
                // A missing value gives null rather than an empty array; malformed Base64 throws
                // FormatException.
                return System.Convert.FromBase64String(encodedBlob);
            }

            return null;
        }

        protected Guid[] GetGuidList(string parameter)
        {
            string[] sResultGuids = GetStringList(parameter);

            Guid[] guids = new Guid[sResultGuids.Length];
            for (int i = 0; i < guids.Length; i++)
            {
                // Empty items map to Guid.Empty at their position; any other malformed item
                // throws.
                guids[i] = (sResultGuids[i] != string.Empty) ? new Guid(sResultGuids[i]) : Guid.Empty;
            }

            return guids;
        }

        protected Dictionary<string, List<string>> GetStringDict(string parameter)
        {
            List<string> listResult;
            // Unlike the list getters, a missing name yields null here, not an empty result.
            this.parameterDicts.TryGetValue(parameter, out listResult);

            if (listResult == null)
            {
                return null;
            }

            var dict = new Dictionary<string, List<string>>();

            foreach (var d in listResult)
            {
                // Both '|' and ',' split, so "k|a,b" gives key "k" with values ["a","b"], and a
                // line with neither gives its text as a key with an empty list; a repeated key
                // makes Add throw.
                var splitKV = d.Split(new[] { '|', ',' });
                dict.Add(splitKV[0], splitKV.Skip(1).ToList());
            }

            return dict;
        }

        protected List<KeyValuePair<string, Guid>> GetKeyValuePairList(string parameter)
        {
            List<string> listResult;
            // Reads the list dictionary, not parameterDicts; a missing name yields null.
            this.parameterLists.TryGetValue(parameter, out listResult);

            if (listResult == null)
            {
                return null;
            }

            var dict = new List<KeyValuePair<string, Guid>>();

            foreach (var d in listResult)
            {
                // Each item must be "name|guid": an item without '|' makes splitKV[1] throw
                // IndexOutOfRangeException, and a bad GUID makes Guid.Parse throw; repeated names
                // are kept because the result is a list.
                var splitKV = d.Split('|');
                dict.Add(new KeyValuePair<string, Guid>(splitKV[0], Guid.Parse(splitKV[1])));
            }

            return dict;
        }

        protected long GetLongValue(string parameter)
        {
            string sValue = GetStringValue(parameter);

            if (sValue != string.Empty)
            {
                long lResult;
                if (long.TryParse(sValue, out lResult))
                {
                    return lResult;
                }
            }

            // Missing or unparsable values, including those outside the long range, return 0.
            return 0;
        }

        protected long[] GetLongList(string parameter)
        {
            string[] sValues = GetStringList(parameter);

            long[] longs = new long[sValues.Length];

            for (int i = 0; i < longs.Length; i++)
            {
                long result;
                longs[i] = long.TryParse(sValues[i], out result) ? result : 0;
            }

            return longs;
        }

        protected int[] GetIntList(string parameter)
        {
            string[] sValues = GetStringList(parameter);

            int[] integers = new int[sValues.Length];

            for (int i = 0; i < integers.Length; i++)
            {
                int result;
                // Out-of-range text fails TryParse, so "3000000000" becomes 0 rather than
                // wrapping.
                integers[i] = int.TryParse(sValues[i], out result) ? result : 0;
            }

            return integers;
        }

        protected uint GetUIntValue(string parameter)
        {
            string sValue = GetStringValue(parameter);
            uint uiResultValue;
            // Negative text such as "-1" fails uint.TryParse and returns 0.
            if (sValue != string.Empty && uint.TryParse(sValue, out uiResultValue))
            {
                return uiResultValue;
            }

            return 0;
        }

        /// <summary>
        /// Attempts to decrypt the string value associated with the specified parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="password"></param>
        /// <returns>the decrypted string or, if failed, the original (encrypted) string.</returns>
        protected string GetDecryptedValue(string parameter, string password)
        {
            // A missing parameter reaches Decrypt as the empty string.
            string sValue = GetStringValue(parameter);
            var enc = new Encryption();
            return enc.Decrypt(password, sValue);
        }

        protected ServerResponseStatus GetServerResponseStatusValue(string parameter)
        {
            string sValue = GetStringValue(parameter);
            if (sValue != string.Empty)
            {
                // Enum.Parse is case-sensitive here and accepts a member name or a number; an
                // unknown name throws ArgumentException.
                return (ServerResponseStatus)Enum.Parse(typeof(ServerResponseStatus), sValue);
            }

            // A response that parsed but carried no "stat" value, or had no "$PS2:" block at all,
            // therefore reports a parse failure.
            return ServerResponseStatus.Failed_ServerResponse_ParseFailure;
        }

        protected SearchResponseItem.EnumSourceRepository[] GetSourceRepositoryList(string parameter)
        {
            string[] sResults = GetStringList(parameter);

            SearchResponseItem.EnumSourceRepository[] searchRespList = new SearchResponseItem.EnumSourceRepository[sResults.Length];

            int i = 0;
            foreach (string sResult in sResults)
            {
                if (sResult != string.Empty)
                {
                    // Parsed by member name or number; unknown text throws ArgumentException,
                    // while empty items become NotSpecified.
                    searchRespList[i] = (SearchResponseItem.EnumSourceRepository)Enum.Parse(typeof(SearchResponseItem.EnumSourceRepository), sResult);
                }
                else
                {
                    searchRespList[i] = SearchResponseItem.EnumSourceRepository.NotSpecified;
                }

                i++;
            }

            return searchRespList;
        }

        protected virtual void SetParameters()
        {
            // An override that skips this base call leaves Status, StatusMessage and ResponseTicks
            // unread from the response.
            this.Status = GetServerResponseStatusValue("stat");
            this.StatusMessage = GetStringValue("msg");
            this.ResponseTicks = GetLongValue("rt");
        }
    }
}
