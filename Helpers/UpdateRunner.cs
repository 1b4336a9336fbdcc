/*
 * Runs a background loop that every ten minutes fetches an XML version document and compares its
 * version number with the stored setting. If the fetched version is newer, it asks the user on the
 * UI thread whether to update. On a yes it shows a progress form, streams the download to a temp
 * file, closes the form and starts that file as a process, showing an error box if anything fails.
 * Network work stays on the thread pool, and every form and dialog is created through calls onto
 * the main form's thread. The remaining members are one-line wrappers over framework members, plus
 * a color lookup keyed by two integers.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using IdentityModel.Client;
using MiriRen;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Properties;

namespace Helpers
{
	internal sealed class UpdateRunner
	{
		public static void StartUpdateCheck()
		{
			// The task is neither awaited nor stored, so StartUpdateCheck returns at once and the
			// loop runs until the process ends; calling it twice starts two independent loops.
			Task.Run(async () =>
			{
				while (true)
				{
					try
					{
						// versionInfo stays null when the response check fails, so the comparison
						// below skips the prompt for that round.
						FormHelper versionInfo = null;
						using (HttpClient client = new HttpClient())
						{
							using (HttpResponseMessage response = await client.GetAsync(Settings.Default.SoftwareVersionUrl))
							{
								if (ApplicationStatus.IsResponseSuccessful(response, 871, 797))
								{
									string content = await DecompressingHttpHandler.GetContent(response, 89, 72).ReadAsStringAsync();
									XmlDocument document = new XmlDocument();
									QueuedQuoteItem.LoadXmlContent(document, content, 823, 873);
									// The three values come from nodes chosen by encoded paths;
									// only the version text is parsed to an int, for the numeric
									// comparison.
									int version = Program.ParseInt(AddPhoneNumberForm.GetNodeValue(PluginUpdater.SelectNode(document, CreateEditIndex.DecodeString(1731071295), 695, 716), 607, 595), 829, 784);
									string notes = AddPhoneNumberForm.GetNodeValue(PluginUpdater.SelectNode(document, AmiBrokerFolderForm.DecodeStringC(785570371), 305, 330), 468, 472);
									string downloadUrl = AddPhoneNumberForm.GetNodeValue(PluginUpdater.SelectNode(document, CreateEditIndex.DecodeString(1731071294), 144, 235), 433, 445);
									versionInfo = new FormHelper
									{
										Version = version,
										Notes = notes,
										DownloadUrl = downloadUrl
									};
								}
							}
						}

						// Only a strictly greater version prompts. Nothing here records a "No", so
						// declining brings the same prompt back on the next round.
						if (versionInfo != null && versionInfo.Version > Settings.Default.SoftwareVersion)
						{
							// confirmed is set inside the delegate and read right after the call,
							// so a yes only counts if the delegate has finished by then.
							bool confirmed = false;
							Program.InvokeOnControl(MainForm.Instance, new MethodInvoker(() =>
							{
								// A throwaway top-most owner keeps the message box above other
								// windows; it is disposed once the answer is known.
								Form owner = new Form();
								ApplicationStatus.SetTopMost(owner, true, 871, 797);
								if (DecompressingHttpHandler.ShowMessage(owner, CreateEditIndex.DecodeString(1731071291), CreateEditIndex.DecodeString(1731071290), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, 89, 72) == DialogResult.Yes)
								{
									confirmed = true;
								}
								owner.Dispose();
							}), 130, 174);

							if (confirmed)
							{
								string tempFile = ResourceStrings.GetTempFilePath(295, 325);
								UpdateForm updateForm = null;
								try
								{
									Program.InvokeOnControl(MainForm.Instance, new MethodInvoker(() =>
									{
										updateForm = new UpdateForm();
										ApplicationStatus.SetStartPosition(updateForm, FormStartPosition.CenterScreen, 871, 797);
										ApplicationStatus.SetTopMost(updateForm, true, 147, 233);
										updateForm.Show();
									}), 823, 795);

									bool downloaded = false;
									using (HttpClient client = new HttpClient())
									{
										// ResponseHeadersRead lets the body be streamed to disk as
										// it arrives instead of being buffered whole in memory.
										using (HttpResponseMessage response = await client.GetAsync(versionInfo.DownloadUrl, HttpCompletionOption.ResponseHeadersRead))
										{
											if (ApplicationStatus.IsResponseSuccessful(response, 533, 623))
											{
												using (Stream stream = await DecompressingHttpHandler.GetContent(response, 323, 338).ReadAsStreamAsync())
												{
													// FileMode.Create overwrites any file already at the
													// temp path; the async flag matches the asynchronous
													// copy.
													using (FileStream fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.None, 10000, true))
													{
														await QueuedQuoteRequest.CopyStreamAsync(stream, fileStream, 804, 855);
													}
												}
												// Set only after the file stream is disposed, so the
												// file is complete and closed before it is started.
												downloaded = true;
											}
										}
									}

									// The progress form is closed whether or not the download
									// succeeded.
									Program.InvokeOnControl(MainForm.Instance, new MethodInvoker(() => LoginForm.CloseForm(updateForm, 901, 934)), 708, 744);
									if (downloaded)
									{
										Process process = new Process();
										// With UseShellExecute false the temp path is started
										// directly as a program, not opened through a file
										// association.
										FormHelper.SetFileName(LoginForm.GetStartInfo(process, 420, 387), tempFile, 98, 70);
										LoginInput.SetUseShellExecute(LoginForm.GetStartInfo(process, 734, 761), false, 243, 178);
										LoginForm.StartProcess(process, 148, 251);
										process.Dispose();
									}
									else
									{
										// Covers a failed response check; thrown exceptions go to
										// the catch below instead.
										MainForm.Instance.Invoke(new MethodInvoker(ShowError));
									}
								}
								catch
								{
									MainForm.Instance.Invoke(new MethodInvoker(() =>
									{
										// The exception may come before updateForm was assigned,
										// so it is only closed when it exists.
										if (updateForm != null)
										{
											LoginForm.CloseForm(updateForm, 143, 172);
										}
										Form owner = new Form();
										ApplicationStatus.SetTopMost(owner, true, 89, 35);
										MessageBox.Show(owner, CreateEditIndex.DecodeString(1731071293), CreateEditIndex.DecodeString(1731071292), MessageBoxButtons.OK, MessageBoxIcon.Hand);
									}));
								}
							}
						}
					}
					catch
					{
					}
					// The empty catch above keeps one failed round from ending the loop; 600000 ms
					// is ten minutes between checks.
					await Task.Delay(600000);
				}
			});
		}

		private static void ShowError()
		{
			Form owner = new Form();
			ApplicationStatus.SetTopMost(owner, true, 368, 266);
			MessageBox.Show(owner, AmiBrokerFolderForm.DecodeStringA(1054844012), AmiBrokerFolderForm.DecodeStringA(1054844013), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// This wrapper and those below ignore key1 and key2 and forward straight to the framework
		/// member.
		/// </summary>
		internal static void AttachLinkClicked(LinkLabel linkLabel, LinkLabelLinkClickedEventHandler handler, int key1, int key2)
		{
			linkLabel.LinkClicked += handler;
		}

		internal static void SetBackgroundImageLayout(Control control, ImageLayout layout, int key1, int key2)
		{
			control.BackgroundImageLayout = layout;
		}

		internal static void SetIndexName(CustomIndex index, string name, int key1, int key2)
		{
			index.Name = name;
		}

		internal static Color ResolveColor(int key1, int key2)
		{
			// The two keys are combined with XOR, for example 80 ^ 3 = 83 gives Color.Black; any
			// result outside 83 to 87 gives Color.Empty.
			switch (key2 ^ key1)
			{
				case 83:
					return Color.Black;
				case 84:
					return SystemColors.Window;
				case 85:
					return SystemColors.ControlDark;
				case 86:
					return Color.AliceBlue;
				case 87:
					return SystemColors.Info;
				default:
					return Color.Empty;
			}
		}

		internal static Assembly CurrentAssembly(int key1, int key2)
		{
			return Assembly.GetExecutingAssembly();
		}

		internal static string ExtractFileName(string path, int key1, int key2)
		{
			return Path.GetFileName(path);
		}

		internal static void ExtractArchive(ZipArchive archive, string destination, int key1, int key2)
		{
			archive.ExtractToDirectory(destination);
		}

		internal static string GetErrorMessage(RequestTrialResult result, int key1, int key2)
		{
			return result.ErrorMessage;
		}

		internal static string GetPhoneNumber(PhoneNumberResult result, int key1, int key2)
		{
			return result.PhoneNumber;
		}

		internal static string GetAccessToken(TokenResponse response, int key1, int key2)
		{
			return response.AccessToken;
		}

		internal static int GetItemCount(ArrayList list, int key1, int key2)
		{
			return list.Count;
		}

		internal static bool IsChecked(CheckBox checkBox, int key1, int key2)
		{
			return checkBox.Checked;
		}

		internal static object GetResourceObject(ResourceManager resourceManager, string name, int key1, int key2)
		{
			return resourceManager.GetObject(name);
		}

		internal static void SetPictureImage(PictureBox pictureBox, Image image, int key1, int key2)
		{
			pictureBox.Image = image;
		}

		internal static DataGridViewColumnCollection GetColumns(DataGridView grid, int key1, int key2)
		{
			return grid.Columns;
		}

		internal static void SetImageTransparentColor(ToolStripItem item, Color color, int key1, int key2)
		{
			item.ImageTransparentColor = color;
		}
	}
}
