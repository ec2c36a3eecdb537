//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 10-25-2006
//
// Description      : TraceMessageFactory Class
//
//***********************************************************************

using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Security.Principal;
using System.Threading;

namespace Dormelia.Diagnostics
{
    /// <summary>
    /// TraceMessageFactory Class
    /// </summary>
    internal class TraceMessageFactory
    {
        //
        // Warning - do not set this to a value less than 4.  The caller stackframe starts
        // at least level 4.  This value can be overridden by passing the number of frames
        // to the additionalStackFrames to the CreateTraceMessage method.
        //
        private const int DEFAULT_STACK_FRAME_LEVEL = 4;
        
        /// <summary>
        /// Private Constructor
        /// </summary>
        private TraceMessageFactory()
        { }

        /// <summary>
        /// Creates a new trace message with given settings and information.
        /// </summary>
        /// <param name="body">the body of the trace message.</param>
        /// <param name="category">the custom category for the trace message.</param>
        /// <param name="level">the level of the trace message.</param>
        /// <param name="additonalStackFrames">the number of stack frames from the caller through to
        /// to the TraceAgent.
        /// </param> 
        /// <param name="additionalInformation">any additional information.</param>
        /// <param name="traceSettings">settings from app config.</param>
        /// <returns>A trace message.</returns>
        public static TraceMessage CreateTraceMessage(string body, 
                                                      string category, 
                                                      TraceLevel level, 
                                                      int additonalStackFrames,
                                                      NameValueCollection additionalInformation, 
                                                      TraceManagementSection traceSettings)
        {
            // The message is built first, then context and category are filled in. A null
            // additionalInformation keeps the message's own empty collection. A non-null one is
            // stored by reference, not copied.
            TraceMessage traceMessage = new TraceMessage(body, category, level);

            if (additionalInformation != null)
                traceMessage.AdditionalInformation = additionalInformation;

            // Stack walking and identity lookups run only when the settings enable context
            // gathering. With null settings the message carries only body, category and level.
            if (traceSettings != null && traceSettings.IsContextGatheringEnabled)
                IntializeEnvironmentInformation(ref traceMessage, additonalStackFrames);

            // The default category fills in only where the caller gave none.
            if (traceSettings != null && !String.IsNullOrEmpty(traceSettings.DefaultCategory) && String.IsNullOrEmpty(category))
                traceMessage.Category = traceSettings.DefaultCategory;

            return traceMessage;
        }

        /// <summary>
        /// Each context value is read in its own try block. One failure only replaces that value
        /// with a placeholder text instead of abandoning the rest.
        /// </summary>
        private static void IntializeEnvironmentInformation(ref TraceMessage traceMsg, int additionalStackFrames)
        {
            int stackIdx = DEFAULT_STACK_FRAME_LEVEL;
            if (traceMsg == null)
                return;

            // Get StackTrace.
            try
            {
                StackTrace stackTrace = new StackTrace();
                // Frame 0 is this method and frame 1 is CreateTraceMessage; the index counts
                // further up from there. For example, additionalStackFrames 3 selects frame 7.
                if (additionalStackFrames <= 0)
                    stackIdx = DEFAULT_STACK_FRAME_LEVEL;
                else
                    stackIdx = DEFAULT_STACK_FRAME_LEVEL + additionalStackFrames;

                   //
                   // This method gets a frame no greater than the frame count.
                   // Enough to handle the case when we traced from TraceAgent.
                   //
                   if (stackIdx >= stackTrace.FrameCount)
                       stackIdx = DEFAULT_STACK_FRAME_LEVEL;

                   // An index past the end makes GetFrame return null, and the resulting exception
                   // falls into the catch below.
                   StackFrame callerFrame = stackTrace.GetFrame(stackIdx);
                   MethodBase methodBase = callerFrame.GetMethod();
                   
                   // DeclaringType is null for global methods; that also ends in the placeholder
                   // text.
                   traceMsg.TypeName = methodBase.DeclaringType.FullName;
                   traceMsg.MethodName = methodBase.ToString();
            }
            catch
            {
                // Lookups use the invariant culture, so the neutral resources are always the ones
                // read.
                traceMsg.TypeName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
                traceMsg.MethodName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
            }

            // Get MachineName.
            try
            {
                traceMsg.MachineName = System.Environment.MachineName;
            }
            catch (System.Security.SecurityException)
            {
                traceMsg.MachineName = _resourceManager.GetString("RES_PERMISSION_DENIED", CultureInfo.InvariantCulture);
            }
            catch
            {
                traceMsg.MachineName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
            }

            // Get ThreadPrincipal Identity.
            try
            {
                traceMsg.ThreadIdentityName = Thread.CurrentPrincipal.Identity.Name;
            }
            catch (System.Security.SecurityException)
            {
                traceMsg.ThreadIdentityName = _resourceManager.GetString("RES_PERMISSION_DENIED", CultureInfo.InvariantCulture);
            }
            catch
            {
                traceMsg.ThreadIdentityName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
            }

            // Get WindowsIdentity.
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                    traceMsg.WindowsIdentityName = identity.Name;
            }
            catch (System.Security.SecurityException)
            {
                traceMsg.WindowsIdentityName = _resourceManager.GetString("RES_PERMISSION_DENIED", CultureInfo.InvariantCulture);
            }
            catch
            {
                traceMsg.WindowsIdentityName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
            }

            // Get AppDomain.
            try
            {
                traceMsg.AppDomainName = AppDomain.CurrentDomain.FriendlyName;
            }
            catch (System.Security.SecurityException)
            {
                traceMsg.AppDomainName = _resourceManager.GetString("RES_PERMISSION_DENIED", CultureInfo.InvariantCulture);
            }
            catch
            {
                traceMsg.AppDomainName = _resourceManager.GetString("RES_INFOACCESS_EXCEPTION", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The resource base name comes from TraceAgent's namespace, so moving TraceAgent changes
        /// where the texts are looked up. A missing key makes GetString return null.
        /// </summary>
        private static ResourceManager _resourceManager = 
            new ResourceManager(typeof(TraceAgent).Namespace + ".TraceTexts", 
                                Assembly.GetAssembly(typeof(TraceAgent)));
    }
}
