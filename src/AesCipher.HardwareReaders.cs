using System;
using System.Management;
using ml=System.Management.ManagementClass;
using mo=System.Management.ManagementObject;

namespace SystemInventory
{
	 internal sealed partial class AesCipher
	{
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadFirstDeviceKey()
		{
			// The flag is set before any query runs, so a failed or empty lookup is cached too and
			// never retried for the process's lifetime.
			if(!diskSerialResolved)
			{
				diskSerialResolved = true;
				try
				{
					string s      	= string.Empty;
					ml MC       	= new ml(App.ResourceStrings.GetString(3236));
					ManagementObjectCollection MOC = MC.GetInstances();
					foreach(mo MO in MOC)
					{
						if(s == string.Empty)
						{
							try
							{
                                if (MO.Properties[App.ResourceStrings.GetString(3270)] == null) continue;
                                if (MO[App.ResourceStrings.GetString(3296)] == null) continue;

								// The first instance that passes every check below wins. A
								// rejected value is reset to empty so the loop tries the next
								// instance.
								s = MO[App.ResourceStrings.GetString(3322)].ToString();

								if(s.Length > 0 && s.IndexOf(App.ResourceStrings.GetString(3348)) >= 0)
									s = "";

								// These two checks can clear a serial that was already read, so an
								// instance matching either value never contributes.
								if(MO.Properties[App.ResourceStrings.GetString(3366)] != null && MO[App.ResourceStrings.GetString(3396)] != null)
								{
									if(MO[App.ResourceStrings.GetString(3426)].ToString().Equals(App.ResourceStrings.GetString(3456)))
										s = "";

									if(MO[App.ResourceStrings.GetString(3466)].ToString().Equals(App.ResourceStrings.GetString(3496)))
										s = "";
								}

								if(s.Length != 0)
									break;

								s = string.Empty;
							}
							catch { }
						}
					}
					if(s == string.Empty)
						s = "";
					
					diskSerialValue = s;
					if(diskSerialValue.Length > 0)
					{
						// Keeps only the text after the last backslash, e.g. "A\B\C" becomes "C".
						// A value with no backslash is kept whole.
						string[] cleanDriveVID = diskSerialValue.Split('\\');
						diskSerialValue = cleanDriveVID[cleanDriveVID.Length - 1];
					}
				}
				catch
				{
					diskSerialValue = "";
				}
			}
			
			return diskSerialValue;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadSystemUuid()
		{
			if(!flagValue3)
			{
				flagValue3 = true;
				try
				{
					// On any exception the cached value becomes a fixed resource default rather
					// than empty, so callers always get a non-empty string here.
					ivCache = QuerySystemUuid();
				}
				catch
				{
					ivCache = App.ResourceStrings.GetString(3508);
				}
			}
			return ivCache;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadProcessorId()
		{
			// Unlike the disk lookup, the flag is set only after the try block. An exception still
			// ends with it set, so the lookup also runs once.
			if(!flagValue4)
			{
				try
				{
					string s = string.Empty;
					ml MC          	= new ml(App.ResourceStrings.GetString(3542));
					ManagementObjectCollection MOC = MC.GetInstances();
					foreach(mo MO in MOC)
					{
						if(s == string.Empty)
						{
							try
							{
								// A missing property throws on ToString. The inner catch skips
								// that instance and moves on to the next one.
								s = (MO[App.ResourceStrings.GetString(3576)]).ToString();
								if(s.Length == 0)
									s = string.Empty;
								else
									break;
							}
							catch { }
						}
					}
					processorIdValue = s;
				}
				catch { }
				flagValue4 = true;
			}
			if(processorIdValue == "" || processorIdValue == string.Empty)
				processorIdValue = "";
			return processorIdValue;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadPhysicalDiskSerial()
		{
			if(!bufferCacheReady)
			{
				// s starts empty, so the guard below always passes on the first run.
				string s = string.Empty;
				try
				{
					if(s == string.Empty)
					{
						ml MC = new ml(App.ResourceStrings.GetString(3602));
						ManagementObjectCollection MOC = MC.GetInstances();
						foreach(mo MO in MOC)
						{
							if(s == string.Empty)
							{
								try
								{
									string tmp = (MO[App.ResourceStrings.GetString(3644)]).ToString();
									s = tmp;
									
									if(s.Length == 0)
										s = string.Empty;
									else
										break;
								}
								catch { }
							}
						}
					}
				}
				catch { }
				// Whatever the scan produced, including empty after an exception, is cached and
				// marked ready.
				bufferCache = s;
				bufferCacheReady = true;
			}
			if(bufferCache == "" || bufferCache == string.Empty)
				bufferCache = "";
			return bufferCache;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadBiosSerial()
		{
			if(!biosSerialResolved)
			{
				try
				{
					string s = string.Empty;
					ml MC            = new ml(App.ResourceStrings.GetString(3672));
					ManagementObjectCollection MOC = MC.GetInstances();
					foreach(mo MO in MOC)
					{
						if(s != string.Empty)
							break;

						try
						{
							if(MO[App.ResourceStrings.GetString(3742)] != null)
							{
								// The cast throws if the property is not a boolean. The inner
								// catch then skips the instance instead of failing the whole
								// lookup.
								if((bool)MO[App.ResourceStrings.GetString(3764)] == true && MO[App.ResourceStrings.GetString(3786)] != null)
								{
									s = (MO[App.ResourceStrings.GetString(3810)]).ToString();
									s = s.Replace(App.ResourceStrings.GetString(3834), "");
								}
							}
						}
						catch { }
					}
					biosSerialValue = s;
				}
				catch
				{
				}
				biosSerialResolved = true;
			}
			
			if(biosSerialValue == "" || biosSerialValue == string.Empty)
			{
				biosSerialValue = "";
			}
			return biosSerialValue;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadBoardSerial()
		{
			if(!boardSerialResolved)
			{
				try
				{
					// WMI is queried only when the direct read returns an empty string. A
					// non-empty direct value is used without normalisation.
					string s = QueryBoardSerialDirect();
					
					if(s.Length == 0)
					{
						s = string.Empty;
						ml MC            = new ml(App.ResourceStrings.GetString(3840));
						ManagementObjectCollection MOC = MC.GetInstances();
						foreach(mo MO in MOC)
						{
							if(s != string.Empty)
								break;

							try
							{
								if(MO[App.ResourceStrings.GetString(3910)] != null)
								{
									// Instances are skipped unless this flag is true and the
									// serial property is present and non-empty.
									if((bool)MO[App.ResourceStrings.GetString(3932)] != true)
									{
										continue;
									}
									
									if(MO[App.ResourceStrings.GetString(3954)] == null)
										continue;
									
									if(MO[App.ResourceStrings.GetString(3978)].ToString().Length <= 0)
									{
										continue;
									}

									// Normalised first, then the configured substring is stripped,
									// so the strip sees the normalised text.
									s = NormalizeSerial(MO[App.ResourceStrings.GetString(4002)].ToString());
									s = s.Replace(App.ResourceStrings.GetString(4026), "");
								}
							}
							catch { }
						}
					}
					
					boardSerialValue = s;
				}
				catch { }
				boardSerialResolved = true;
			}
			
			if(boardSerialValue == "" || boardSerialValue == string.Empty)
			{
				boardSerialValue = "";
			}
			return boardSerialValue;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadMachineGuid()
		{
			if(!encoderCacheReady)
			{
				try
				{
					// If either component throws, the cache keeps its previous value and is still
					// marked ready, so the failure is not retried.
					encoderCache = ReadFirstDeviceKey() + App.ResourceStrings.GetString(4032) + ReadFallbackId();
				}
				catch { }
				encoderCacheReady = true;
			}
			if(encoderCache == "" || encoderCache == string.Empty){encoderCache = "";}
			return encoderCache;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string BuildFingerprint()
		{
			if(!decoderCacheReady)
			{
				try
				{
					// Layout: primary, separator, secondary, separator, tertiary. Changing the
					// order or the separators changes every fingerprint already bound to a
					// licence.
					string[] combine = new string[5];
					combine[0] = ReadFirstDeviceKey();
					combine[1] = App.ResourceStrings.GetString(4038);
					combine[2] = ReadFallbackId();
					combine[3] = App.ResourceStrings.GetString(4044);
					combine[4] = ReadSystemUuid();
					decoderCache = string.Concat(combine);
				}
				catch { }
				decoderCacheReady = true;
			}
			if(decoderCache == "" || decoderCache == string.Empty){decoderCache = "";}
			return decoderCache;
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ReadFallbackId()
		{
			// There is no try block here. An exception from the query propagates and leaves the
			// flag unset, so the next call queries again.
			if(!fallbackIdResolved)
			{
				fallbackIdValue = QueryFallbackId();
				fallbackIdResolved = true;
			}
			return 		fallbackIdValue;
		}

		private static bool diskSerialResolved;
		private static string diskSerialValue = "";
		private static bool biosSerialResolved;
		private static string biosSerialValue = "";
		private static bool boardSerialResolved;
		private static string boardSerialValue = "";
		private static bool fallbackIdResolved;
		private static string fallbackIdValue = "";
		private static bool flagValue3;
		private static string ivCache = "";
		private static bool flagValue4;
		private static string processorIdValue = "";
		private static bool bufferCacheReady;
		private static string bufferCache = "";
		private static bool encoderCacheReady;
		private static string encoderCache = "";
		private static bool decoderCacheReady;
		private static string decoderCache = "";

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string QuerySystemUuid()
		{
			string s = string.Empty;
			foreach(mo MO in new ml("Win32_ComputerSystemProduct").GetInstances())
				s = MO["UUID"].ToString();
			return s;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string QueryBoardSerialDirect()
		{
			string path = "/sys/class/dmi/id/board_serial";
			return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path).Trim() : "";
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string QueryFallbackId()
		{
			return Environment.MachineName;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string NormalizeSerial(string s)
		{
			return s.Trim();
		}
	}
}
