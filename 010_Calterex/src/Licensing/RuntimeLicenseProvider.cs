using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Licensing2;
using ResourceLoader;

namespace Licensing
{
	internal partial class RuntimeLicenseProvider : LicenseProvider
	{
		[
			MethodImpl(MethodImplOptions.NoInlining)
		]
		private bool TryLoadLicense(Codec.ArchiveBuilder o_value, string string_value)
		{
			Codec.ArchiveBuilder filecollecterparameters;
			// The named-file path is taken only when Edition is non-empty and lacks the marker
			// string. Otherwise Edition, or a default pattern when it is empty, becomes a search
			// pattern for the folder scan below.
			if (((string)o_value.Edition).Length > 0 && ((string)o_value.Edition).IndexOf(ModuleLoader.DecryptConfigString(63580)) < 0)
			{
				if (File.Exists(string_value + ModuleLoader.DecryptConfigString(63586) + (string)o_value.Edition))
				{
					try
					{
						filecollecterparameters = new Codec.ArchiveBuilder();
						filecollecterparameters.DecryptFile(string_value + ModuleLoader.DecryptConfigString(63592) + (string)o_value.Edition, o_value.IsCompressed2, o_value);
						bool flag = true;
						// Every byte of the loaded key must equal the expected key at the same
						// index. An expected key shorter than the loaded one throws here, and the
						// outer catch turns that into false.
						for (int i = 0; i < ((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes().Length; i++)
						{
							if (((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes()[i] != ((Codec.CipherContext)o_value.ActiveCipher).KeyBytes()[i])
							{
								flag = false;
							}
						}
						// A key under 32 bytes is rejected even if all its bytes matched.
						// Otherwise a short key matching only a prefix of the expected key would
						// pass.
						if (((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes().Length < 32)
						{
							flag = false;
						}
						if (!flag)
						{
							filecollecterparameters.ReleaseResource();
							return false;
						}
						// When IsDisposed is false, no fingerprint or device check is made and the
						// licence is accepted as soon as its key matches.
						if (filecollecterparameters.IsDisposed)
						{
							// The five fingerprint candidates are kept in fields even when the
							// check below fails. Cache must equal any one of them as a string.
							cachedKeyA = Codec.ColorConverter.BuildKeyString();
							cachedKeyB = Codec.ColorConverter.DecodeSegments(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyC = Codec.ColorConverter.DecodeChunks(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyD = Codec.ColorConverter.DecodeSettings(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyE = Codec.ColorConverter.DecodeSettingsAlt(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							// Without recorded device details, only a fingerprint match can
							// succeed, and an empty Cache means rejection.
							if (filecollecterparameters.Store == null)
							{
								if (((string)filecollecterparameters.Cache).Length > 0)
								{
									if (cachedKeyA.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyB.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyC.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyD.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyE.ToString() == filecollecterparameters.Cache.ToString())
									{
										// The previous session is released before it is replaced.
										// From here on activeSession owns the new licence, so it
										// must not be released on this path.
										if (activeSession != null)
										{
											((Codec.ArchiveBuilder)activeSession).ReleaseResource();
										}
										activeSession = filecollecterparameters;
										// A failure to read the raw bytes is ignored. The licence
										// stays accepted and cachedKeyG keeps its previous value.
										try
										{
											cachedKeyG = ReadFileBytes(string_value + ModuleLoader.DecryptConfigString(63598) + (string)o_value.Edition);
										}
										catch
										{
										}
										return true;
									}
									filecollecterparameters.ReleaseResource();
									return false;
								}
								else
								{
									filecollecterparameters.ReleaseResource();
									return false;
								}
							}
							else
							{
								// With device details recorded, a non-empty Cache still decides
								// alone and the device details are not consulted.
								if (((string)filecollecterparameters.Cache).Length > 0)
								{
									if (cachedKeyA.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyB.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyC.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyD.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyE.ToString() == filecollecterparameters.Cache.ToString())
									{
										if (activeSession != null)
										{
											((Codec.ArchiveBuilder)activeSession).ReleaseResource();
										}
										activeSession = filecollecterparameters;
										try
										{
											cachedKeyG = ReadFileBytes(string_value + ModuleLoader.DecryptConfigString(63604) + (string)o_value.Edition);
										}
										catch
										{
										}
										return true;
									}
									filecollecterparameters.ReleaseResource();
									return false;
								}
								else
								{
									// An empty Cache falls back to device details. The current
									// machine must have the same number of states in the same
									// order, equal trimmed names, equal entry counts and equal
									// trimmed entry texts. An entry whose text is null on either
									// side is skipped.
									Codec.DeviceInfo casheventargs = Codec.CollectDeviceInfo();
									if (casheventargs.GetStates().Count != ((Codec.DeviceInfo)filecollecterparameters.Store).GetStates().Count)
									{
										filecollecterparameters.ReleaseResource();
										return false;
									}
									for (int j = 0; j < casheventargs.GetStates().Count; j++)
									{
										Codec.LicenseState current_cash = casheventargs.GetStates().GetAt(j);
										Codec.LicenseState current_cash2 = ((Codec.DeviceInfo)filecollecterparameters.Store).GetStates().GetAt(j);
										if (current_cash.Count3() != current_cash2.Count3())
										{
											filecollecterparameters.ReleaseResource();
											return false;
										}
										if (current_cash.GetName().Trim().ToString() != current_cash2.GetName().Trim().ToString())
										{
											filecollecterparameters.ReleaseResource();
											return false;
										}
										for (int k = 0; k < current_cash.Count3(); k++)
										{
											if (current_cash.GetEntryAt(k).GetText() != null && current_cash2.GetEntryAt(k).GetText() != null && current_cash.GetEntryAt(k).GetText().Trim().ToString() != current_cash2.GetEntryAt(k).GetText().Trim().ToString())
											{
												filecollecterparameters.ReleaseResource();
												return false;
											}
										}
									}
								}
								if (activeSession != null)
								{
									((Codec.ArchiveBuilder)activeSession).ReleaseResource();
								}
								activeSession = filecollecterparameters;
								try
								{
									cachedKeyG = ReadFileBytes(string_value + ModuleLoader.DecryptConfigString(63610) + (string)o_value.Edition);
								}
								catch
								{
								}
								return true;
							}
						}
						else
						{
							if (activeSession != null)
							{
								((Codec.ArchiveBuilder)activeSession).ReleaseResource();
							}
							activeSession = filecollecterparameters;
							try
							{
								cachedKeyG = ReadFileBytes(string_value + ModuleLoader.DecryptConfigString(63610) + (string)o_value.Edition);
							}
							catch
							{
							}
							return true;
						}
					}
					catch
					{
						// Any exception while decrypting or checking counts as not valid.
						return false;
					}
				}
				// A missing named file fails without falling back to a folder scan.
				return false;
			}
			string string_value2 = ModuleLoader.DecryptConfigString(63616);
			if (((string)o_value.Edition).Length > 0)
			{
				string_value2 = (string)o_value.Edition;
			}
			// This call sits outside any try, so a missing or unreadable folder raises out of this
			// method.
			string[] files_name = Directory.GetFiles(string_value, string_value2);
			for (int l = 0; l < files_name.Length; l++)
			{
				try
				{
					filecollecterparameters = new Codec.ArchiveBuilder();
					filecollecterparameters.DecryptFile(files_name[l], o_value.IsCompressed2, o_value);
					bool flag2 = true;
					for (int m = 0; m < ((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes().Length; m++)
					{
						if (((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes()[m] != ((Codec.CipherContext)o_value.ActiveCipher).KeyBytes()[m])
						{
							flag2 = false;
						}
					}
					if (((Codec.CipherContext)filecollecterparameters.ActiveCipher).KeyBytes().Length < 32)
					{
						flag2 = false;
					}
					// A key mismatch skips only this file, and the scan moves on to the next one.
					if (!flag2)
					{
						filecollecterparameters.ReleaseResource();
					}
					else
					{
						if (filecollecterparameters.IsDisposed)
						{
							cachedKeyA = Codec.ColorConverter.BuildKeyString();
							cachedKeyB = Codec.ColorConverter.DecodeSegments(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyC = Codec.ColorConverter.DecodeChunks(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyD = Codec.ColorConverter.DecodeSettings(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							cachedKeyE = Codec.ColorConverter.DecodeSettingsAlt(filecollecterparameters.IsMigrated, filecollecterparameters.IsHidden, filecollecterparameters.IsPersisted, filecollecterparameters.IsTimeLocked);
							if (filecollecterparameters.Store == null)
							{
								if (((string)filecollecterparameters.Cache).Length > 0)
								{
									if (cachedKeyA.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyB.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyC.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyD.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyE.ToString() == filecollecterparameters.Cache.ToString())
									{
										if (activeSession != null)
										{
											((Codec.ArchiveBuilder)activeSession).ReleaseResource();
										}
										activeSession = filecollecterparameters;
										try
										{
											cachedKeyG = ReadFileBytes(files_name[l]);
										}
										catch
										{
										}
										return true;
									}
									// A file whose key matches but whose fingerprint or device
									// check fails ends the whole scan with false, and later files
									// are not tried.
									filecollecterparameters.ReleaseResource();
									return false;
								}
								else
								{
									filecollecterparameters.ReleaseResource();
									return false;
								}
							}
							else
							{
								if (((string)filecollecterparameters.Cache).Length > 0)
								{
									if (cachedKeyA.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyB.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyC.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyD.ToString() == filecollecterparameters.Cache.ToString() || cachedKeyE.ToString() == filecollecterparameters.Cache.ToString())
									{
										if (activeSession != null)
										{
											((Codec.ArchiveBuilder)activeSession).ReleaseResource();
										}
										activeSession = filecollecterparameters;
										try
										{
											cachedKeyG = ReadFileBytes(files_name[l]);
										}
										catch
										{
										}
										return true;
									}
									filecollecterparameters.ReleaseResource();
									return false;
								}
								else
								{
									Codec.DeviceInfo casheventargs2 = Codec.CollectDeviceInfo();
									if (casheventargs2.GetStates().Count != ((Codec.DeviceInfo)filecollecterparameters.Store).GetStates().Count)
									{
										filecollecterparameters.ReleaseResource();
										return false;
									}
									for (int j2 = 0; j2 < casheventargs2.GetStates().Count; j2++)
									{
										Codec.LicenseState current_cash3 = casheventargs2.GetStates().GetAt(j2);
										Codec.LicenseState current_cash4 = ((Codec.DeviceInfo)filecollecterparameters.Store).GetStates().GetAt(j2);
										if (current_cash3.Count3() != current_cash4.Count3())
										{
											filecollecterparameters.ReleaseResource();
											return false;
										}
										if (current_cash3.GetName().Trim().ToString() != current_cash4.GetName().Trim().ToString())
										{
											filecollecterparameters.ReleaseResource();
											return false;
										}
										for (int k2 = 0; k2 < current_cash3.Count3(); k2++)
										{
											if (current_cash3.GetEntryAt(k2).GetText() != null && current_cash4.GetEntryAt(k2).GetText() != null && current_cash3.GetEntryAt(k2).GetText().Trim().ToString() != current_cash4.GetEntryAt(k2).GetText().Trim().ToString())
											{
												filecollecterparameters.ReleaseResource();
												return false;
											}
										}
									}
								}
								if (activeSession != null)
								{
									((Codec.ArchiveBuilder)activeSession).ReleaseResource();
								}
								activeSession = filecollecterparameters;
								try
								{
									cachedKeyG = ReadFileBytes(files_name[l]);
								}
								catch
								{
								}
								return true;
							}
						}
						else
						{
							if (activeSession != null)
							{
								((Codec.ArchiveBuilder)activeSession).ReleaseResource();
							}
							activeSession = filecollecterparameters;
							try
							{
								cachedKeyG = ReadFileBytes(files_name[l]);
							}
							catch
							{
							}
							return true;
						}
					}
				}
				catch
				{
				}
			}
			// Reached when the folder holds no matching file or every file failed on its key or
			// threw.
			return false;
		}
	}
}
