/*
 * Keeps one redaction session per channel ID and runs object detection for them on background
 * threads. The constructor loads the detector and, if that succeeds, starts two threads.
 * DetectionLoop takes a pending frame from each running session, runs the detector on it and hands
 * it back to that session, while RunPipeline gives the detector two queues to process. AddItem,
 * RemoveItem and the update methods are keyed by channel ID, and AddItem and RemoveItem post a
 * settings message carrying that ID. Shutdown sets a static flag that ends the detection loop,
 * then stops every session.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using OpenCvSharp;
using EvneNor;
using Message = VideoOS.Platform.Messaging.Message;

namespace App.Licensing
{
	/// <summary>
	/// Main manager class for handling the redaction sessions of multiple cameras across the plugin.
	/// </summary>
	internal class RedactionManager
	{
		private ObjectDetector detector;
		private System.Threading.Thread pipelineThread;
		private System.Threading.Thread detectionThread;
		/// <summary>
		/// Static, so it is shared by every manager instance; once Shutdown sets it, nothing in
		/// this class clears it again.
		/// </summary>
		private static bool isTerminating = false; // Global Termination Flag
		
		/// <summary>
		/// Maps channel ID strings to CloakProcessor sessions; because both types are object, every
		/// read casts the key and the value.
		/// </summary>
		private ConcurrentDictionary<object, object> sessions;
		public int ItemCount { get; set; } = 0;
		
		private List<string> removedChannels = new List<string>(); // Terminated sessions
		
		/// <summary>
		/// This class only hands this queue and frameQueue to ProcessFrames; it neither adds to nor
		/// reads from them itself.
		/// </summary>
		private ConcurrentQueue<IEnumerable<(FrameData det, IntPtr bitmap)>> detectionQueue = new ConcurrentQueue<IEnumerable<(FrameData det, IntPtr bitmap)>>();
		private ConcurrentQueue<(Mat frame, IEnumerable<FrameData> dets)> frameQueue = new ConcurrentQueue<(Mat frame, IEnumerable<FrameData> dets)>();

		public RedactionManager()
		{
			this.sessions = new ConcurrentDictionary<object, object>();
			this.ItemCount = 0;
			
			try
			{
				// Initialize the detector from the directory of the executing assembly
				string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// The model file name comes from the string table and is resolved against the
				// plugin assembly's directory, so the file must sit beside the assembly.
				this.detector = new ObjectDetector(Path.Combine(dir, Localization.StringTable.GetString61()));

				if (this.detector != null)
				{
					// If loading throws, the catch below runs before either thread starts, leaving
					// the manager with no detector and no background work.
					this.detector.LoadModelMessage();
					this.detectionThread = new System.Threading.Thread(this.DetectionLoop);
					this.detectionThread.Start();
					this.pipelineThread = new System.Threading.Thread(this.RunPipeline);
					this.pipelineThread.Start();
				}
			}
			catch (Exception ex)
			{
				// Read before the field is cleared; it stays null when the ObjectDetector
				// constructor itself threw, and then only the exception message is shown.
				string logPath = this.detector?.GetLastError();
				this.detector = null;
				MessageBox.Show(ex.Message, Localization.StringTable.GetString62(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				if (logPath != null)
				{
					MessageBox.Show(logPath, Localization.StringTable.GetString62(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Lets the catch blocks below also catch corrupted-state exceptions such as access
		/// violations, so a fault inside the detector does not end the thread.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void DetectionLoop()
		{
			while (!isTerminating)
			{
				try
				{
					// While sessions exist, passes run back to back without sleeping; only an
					// empty dictionary makes the loop wait a second between checks.
					if (this.sessions.Count > 0)
					{
						// Run detection on the pending frame of every active session
						try
						{
							foreach (KeyValuePair<object, object> entry in this.sessions)
							{
								string channelID = (string)entry.Key;
								CloakProcessor session = (CloakProcessor)this.sessions[channelID];

								// Sessions that have been asked to stop are skipped, even if they
								// are still in the dictionary during this pass.
								if (session != null && !session.IsStopRequested())
								{
									FrameData frame = default(FrameData);
									// A false result skips this session until the next pass.
									if (session.TryGetFrame(ref frame))
									{
										if (frame.Input != null && this.detector != null)
										{
											try
											{
												this.detector.DetectInFrame(ref frame);
												// The detected frame goes back to the session that
												// produced it; if detection throws, the frame is
												// dropped and the loop moves on.
												session.EnqueueFrame(frame);
											}
											catch (Exception)
											{
											}
										}
									}
								}
							}
						}
						catch (Exception) { /* Ignore enumeration errors */ }
					}
					else
					{
						System.Threading.Thread.Sleep(1000);
					}
				}
				catch (Exception) { }
			} // end while (!isTerminating)
		}
		public bool AddItem(VideoOS.Platform.Item itm, RedactionSettings detConfig, string channelID, UserPermissions permissions, bool initialStatus)
		{
			bool created;
			object sessionObj;
			// The lookup and the insert run under one lock, so two concurrent calls for one
			// channel create one session and increment ItemCount once.
			lock (this.sessions)
			{
				if (!this.sessions.TryGetValue(channelID, out sessionObj))
				{
					CloakProcessor newSession = new CloakProcessor(detConfig, itm, channelID, permissions, initialStatus);
					this.sessions[channelID] = newSession;
					this.ItemCount++;
					created = true;
				}
				else
				{
					created = false;
				}
			}
			
			// Posted whether or not a session was created, so toolbar buttons for this channel
			// re-read Contains and refresh their icon.
			Message msg = new Message(EvneNorDefinition.settingsKey) { Data = channelID };
			EnvironmentManager.Instance.PostMessage(msg);
			
			return created;
		}

		public void UpdateCoordinates(string channelID, double width, double height)
		{
			try
			{
				object sessionObj;
				// An unknown channel is a no-op, and any exception from the session is swallowed.
				if (this.sessions.TryGetValue(channelID, out sessionObj))
				{
					((CloakProcessor)this.sessions[channelID]).UpdateResolution(width, height);
				}
			}
			catch { }
		}

		public void RemoveAllItems()
		{
			try
			{
				// Iterates over a Hashtable copy so RemoveItem can delete entries from the live
				// dictionary during the loop.
				foreach (DictionaryEntry entry in new Hashtable(this.sessions))
				{
					this.RemoveItem((string)entry.Key);
				}
			}
			catch (Exception) { }
		}

		public bool Contains(string channelID)
		{
			object sessionObj;
			if (this.sessions.TryGetValue(channelID, out sessionObj))
			{
				return true;
			}
			return false;
		}

		public void UpdateSettings(string channelID, RedactionSettings newDetConfig)
		{
			object sessionObj;
			if (this.sessions.TryGetValue(channelID, out sessionObj))
			{
				((CloakProcessor)this.sessions[channelID]).ApplySettings(newDetConfig);
			}
		}

		public bool RemoveItem(string channelID)
		{
			bool removed = false;
			try
			{
				Message msg = new Message(EvneNorDefinition.settingsKey) { Data = channelID };
				EnvironmentManager.Instance.PostMessage(msg);

				object sessionObj;
				if (this.sessions.TryGetValue(channelID, out sessionObj))
				{
					((CloakProcessor)this.sessions[channelID]).Stop();
					object dummy;
					this.sessions.TryRemove(channelID, out dummy);

					this.ItemCount--;
					removed = true;
					this.removedChannels.Add(channelID);
				}
				else
				{
					removed = false;
				}
			}
			catch (Exception ex)
			{
				// The exception is shown to the user instead of being thrown, and the caller gets
				// removed as it stood before the failure.
				System.Windows.MessageBox.Show(ex.Message);
			}
			return removed;
		}

		public void Shutdown()
		{
			try
			{
				// Set first so the detection loop exits the next time it checks the flag.
				isTerminating = true;
				// Signal the detector to stop so the pipeline does not keep
				// waiting on the next frame
				if (this.detector != null)
				{
					this.detector.IsStopped = true;
				}

				foreach (var obj in sessions.Values)
				{
					((CloakProcessor)obj).Stop();
				}
				// Sessions are cleared directly rather than through RemoveItem, so no settings
				// messages are posted for them.
				sessions.Clear();
			}
			catch { }
		}

		private void RunPipeline()
		{
			// Runs on pipelineThread, which ends when ProcessFrames returns.
			this.detector.ProcessFrames(this.detectionQueue, this.frameQueue);
		}
	}
}
