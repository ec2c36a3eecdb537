/*
 * Publisher that runs one SQL text command per trace message, reading the connection string,
 * command text and parameter map from the publisher's attributes. For each SQL parameter, the map
 * names the trace message item that supplies its value. All parameters are bound before the
 * connection opens, and any failure is logged as a warning event under this type's name instead of
 * reaching the worker thread.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using Dormelia.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Dormelia.Diagnostics.Publishers
{

    public class TraceSQLPublisher : ITracePublisher
    {
        public TraceSQLPublisher()
        {
        }


        /// <summary>
        /// One parsed mapping; any field the configuration leaves unset stays null.
        /// </summary>
        struct ParamDef
        {
            public string SqlParamName;
            public string TraceMessageItemTypeName;
        }

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The connection is closed in the finally statement : Fortify: In Finally statement")]
		public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
        {
            SqlConnection cn = null;
            string connectionString = null;
            string commandText = null;
            string commandParameters = null;
            ArrayList paramDefinitions = null;

            try
            {
                if (traceMsg == null) return;
                if (configSettings == null) return;

                    commandText = configSettings["commandtext"] ;

                 connectionString = configSettings["connectionstring"] ;
                 commandParameters = configSettings["commandparameters"] ;

                cn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand(commandText, cn);
                cmd.CommandType = System.Data.CommandType.Text;

                paramDefinitions = GetParamDefinitions(commandParameters);

                TraceMessageItemType mType;
                object mValue;

                foreach (ParamDef pDef in paramDefinitions)
                {
                    // Item names match case-insensitively, so "additionalinfo" maps to
                    // AdditionalInfo. An unknown or null name throws, and the message is then
                    // logged instead of written.
                    mType = (TraceMessageItemType)Enum.Parse(typeof(TraceMessageItemType), pDef.TraceMessageItemTypeName, true);
                    mValue = traceMsg.GetItem(mType);
                    if (mType == TraceMessageItemType.AdditionalInfo)
                    {
                        // AdditionalInfo is flattened to text for the parameter value; a value
                        // that is not a NameValueCollection becomes the empty string.
                        mValue = ConvertNameValueCollectionToString(mValue as NameValueCollection);
                    }
                    cmd.Parameters.AddWithValue(pDef.SqlParamName, mValue);
                }

                cn.Open();
                cmd.ExecuteNonQuery();
				
            }
			catch (Exception ex)
            {
                EventLogHelper.WriteEntry(this.GetType().FullName, ex.ToString(), EventLogEntryType.Warning);
            }
            finally
            {
                if (cn != null) cn.Close();

            }
        }

        private string ConvertNameValueCollectionToString(NameValueCollection collection)
        {
            string data = string.Empty;

            if (collection == null)
            {
                return data;
            }

            foreach (string key in collection)
            {
                // For pairs a=1 and b=2 the loop builds "a=1,b=2," and the TrimEnd below leaves
                // "a=1,b=2"; an empty collection gives the empty string.
                data += string.Format("{0}={1},", key, collection[key]);
            }


            return data.TrimEnd(",".ToCharArray());

        }

        private static ArrayList GetParamDefinitions(string commandParameters)
        {
            ArrayList arrOfParamDefs = new ArrayList();

            // commandparameters="sqlParam=param1;msgProp=Message#sqlParam=param2;msgProp=Category"


            string[] paramDefs = commandParameters.Split('#');
            // Each '#'-separated segment adds one ParamDef, even an empty segment, which then has
            // both names null.
            foreach (string refStr in paramDefs)
            {
                    ParamDef paramDef = new ParamDef();

                    foreach (string item in refStr.Split(';'))
                    {

                        string[] tokens = item.Split('=');

                        // For "sqlParam=@info;msgProp=additionalinfo" this sets SqlParamName to
                        // "@info" and TraceMessageItemTypeName to "additionalinfo". Other keys are
                        // skipped, and a recognised key with no '=' throws on tokens[1], which
                        // Publish catches.
                        switch (tokens[0])
                        {
                            case "sqlParam":
                                paramDef.SqlParamName = tokens[1];
                                break;
                            case "msgProp":
                                paramDef.TraceMessageItemTypeName = tokens[1];
                                break;

                        }
                    }


                    arrOfParamDefs.Add(paramDef);
            }

            return arrOfParamDefs;
        }

    }
}
