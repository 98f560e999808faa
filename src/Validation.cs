/*
 * Reads connection parameters from either the command line or the application settings and copies
 * them into Program's static fields. Both methods collect every problem in a StringBuilder rather
 * than stopping at the first one, log the collected text with one LogClass.LogErrorToDisk call,
 * and return false so Main exits. They share the same limits: port 1-65535, password at most 7
 * characters, id 1-9999, retries -1 to 5.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using VncSharpCore;

namespace ARC2
{
    public class Validation
    {
        /// <summary>
        /// Returns true without any check when only the program path is present. Otherwise it scans
        /// every argument and fails if any switch is malformed or no host was given.
        /// </summary>
        public static bool ValidateCommandLine()
        {
            StringBuilder sbErrors = new StringBuilder();
            String[] cmdargs = Environment.GetCommandLineArgs();
            if (cmdargs.Length > 1)
            {

                // The loop starts at index 0 and does not skip values it has consumed. The program
                // path and each switch value are therefore also compared against the switch names,
                // and they normally fall to the default case. If a switch is given twice, the
                // later value wins.
                for (int i = 0; i < cmdargs.Length; i++)
                {
                    // Lowering the token makes switch matching case-insensitive, so -connectTo and
                    // -CONNECTTO both match.
                    switch (cmdargs[i].ToLower())
                    {
                        case "-connectto":
                            {
                                // The host text is stored as given, with no format check. A
                                // trailing -connectto with nothing after it records a
                                // missing-value error and, unless a host was set earlier, also
                                // triggers the empty-host error after the loop.
                                if (((i + 1) < cmdargs.Length))
                                {
                                    Program.targetHost = cmdargs[i + 1];
                                    break;
                                }
                                else
                                {
                                    sbErrors.AppendLine("Missing value for -connectTo");
                                    break;
                                }
                            }
                        case "-port":
                            {
                                if (((i + 1) < cmdargs.Length))
                                {
                                    int parsedPort = 0;
                                    // A non-numeric value such as "abc" records an error and
                                    // leaves targetPort unchanged. A numeric value is stored
                                    // before the range test, so "70000" stays in targetPort while
                                    // its error is recorded.
                                    if (int.TryParse(cmdargs[i + 1], out parsedPort) == false)
                                    {
                                        sbErrors.AppendLine("Specified port invalid");
                                    }
                                    else
                                    {
                                        Program.targetPort = parsedPort;
                                        if (Program.targetPort > 65535 || Program.targetPort < 1)
                                        {
                                            sbErrors.AppendLine("Specified port invalid - must be in the range 1-65535");
                                        }
                                    }
                                }
                                else
                                {
                                    sbErrors.AppendLine("Missing value for -port");
                                }
                                break;
                            }
                        case "-password":
                            {
                                if (((i + 1) < cmdargs.Length))
                                {
                                    Program.sessionPassword = cmdargs[i + 1];
                                    // The password is stored even when it is too long; an
                                    // 8-character value records the length error.
                                    if (Program.sessionPassword.Length > 7)
                                    {
                                        sbErrors.AppendLine("Maximum length of password is 7 characters");
                                    }
                                }
                                else
                                {
                                    sbErrors.AppendLine("Missing value for -password");
                                }
                                break;
                            }
                        case "-id":
                            {
                                if (((i + 1) < cmdargs.Length))
                                {
                                    int ses_id = 0;
                                    if (int.TryParse(cmdargs[i + 1], out ses_id) == false)
                                    {
                                        sbErrors.AppendLine("Specified id invalid - not a number");
                                    }
                                    else
                                    {
                                        // The id is stored as the parsed integer converted back to
                                        // text, so "0042" becomes "42". Like the port, it is
                                        // stored before the range test.
                                        Program.sessionID = ses_id.ToString();
                                        if (ses_id > 9999 || ses_id < 1)
                                        {
                                            sbErrors.AppendLine("Specified id invalid - must be in the range 1-9999");
                                        }
                                    }
                                }
                                else
                                {
                                    sbErrors.AppendLine("Missing value for -id");
                                }
                                break;
                            }
                            case "-retries":
                            {
                                if (((i + 1) < cmdargs.Length))
                                {
                                    int parsedRetries = 0;
                                    if (int.TryParse(cmdargs[i + 1], out parsedRetries) == false)
                                    {
                                        sbErrors.AppendLine("Invalid value for -retries, not a number");
                                    }
                                    else
                                    {
                                        // Unlike port and id, retries is assigned only after it
                                        // passes the range test. An out-of-range value therefore
                                        // leaves the earlier count in place, 0 by default.
                                        if (parsedRetries < -1 || parsedRetries > 5)
                                        {
                                            sbErrors.AppendLine("Value for -retries outside allowed range : -1 to 5");
                                        }
                                        else
                                        {
                                            Program.retries = parsedRetries;
                                        }
                                    }
                                }
                                else
                                {
                                    sbErrors.AppendLine("Missing value for -retries");
                                }
                                break;
                            }       
                        // This switch takes no value; its presence alone turns autoShutdown off.
                        case "-dontautoshutdown":
                            Program.autoShutdown = false;
                            break;
                        // Unknown tokens are ignored and record no error.
                        default: //do nothing
                            break;
                    }
                }
                // This check runs after the loop, so a -connectto anywhere in the list satisfies
                // it.
                if (String.IsNullOrEmpty(Program.targetHost))
                {
                    sbErrors.AppendLine("No target host specified - aborting");
                }
                // All collected messages are logged as one entry.
                if (sbErrors.Length > 0)
                {
                    LogClass.LogErrorToDisk(sbErrors.ToString());
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Main calls this only when ConnectTo is non-empty, which is why the host is copied
        /// without a check.
        /// </summary>
        public static bool ValidateApplicationSettings()
        {
            try
            {
                ARC2.Properties.Settings appSettings = new ARC2.Properties.Settings();
                StringBuilder sbErrors = new StringBuilder();

                Program.targetHost = appSettings.ConnectTo;
                
                Program.targetPort = appSettings.Port;
                if (Program.targetPort > 65535 || Program.targetPort < 1)
                {
                    sbErrors.AppendLine("Specified port invalid - must be in the range 1-65535");
                }

                Program.sessionPassword = appSettings.Password;
                // A null Password makes this Length access throw; the catch below then logs the
                // exception and the method returns false.
                if (Program.sessionPassword.Length > 7)
                {
                    sbErrors.AppendLine("Maximum length of password is 7 characters");
                }

                // An empty SessionID is allowed and clears any earlier id. A non-empty one is
                // stored with its original text, and only if it parses into 1-9999, so "0042" is
                // kept as "0042".
                if (!String.IsNullOrEmpty(appSettings.SessionID))
                {
                    int ses_id = 0;
                    if (int.TryParse(appSettings.SessionID, out ses_id) == false)
                    {
                        sbErrors.AppendLine("Specified id invalid - not a number");
                    }
                    else
                    {
                        if (ses_id > 9999 || ses_id < 1)
                        {
                            sbErrors.AppendLine("Specified id invalid - must be in the range 1-9999");
                        }
                        else
                        {
                            Program.sessionID = appSettings.SessionID;
                        }
                    }
                }
                else
                {
                    Program.sessionID = "";
                }

                // Like the port, retries is assigned before its range test, so an invalid value
                // such as 6 remains in Program.retries when false is returned.
                Program.retries = appSettings.Retries;
                if (Program.retries<-1 || Program.retries>5)
                {
                    sbErrors.AppendLine("Value for -retries outside allowed range : -1 to 5");
                }

                Program.autoShutdown = appSettings.AutoShutdown;
                if (sbErrors.Length > 0)
                {
                    LogClass.LogErrorToDisk(sbErrors.ToString());
                    return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                // Any exception raised while reading or parsing the settings is logged with its
                // message and stack trace, and control then falls through to return false.
                string errorText = "Error reading/parsing application settings:\nException Message :" + Ex.Message + "\nStacktrace : " + Ex.StackTrace;
                LogClass.LogErrorToDisk(errorText);
            }
            return false;
        }
    }
}
