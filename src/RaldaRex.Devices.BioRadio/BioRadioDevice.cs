/*
 * Drives a BioRadio acquisition device over a HardwareLinkHandler connection. It reads and writes
 * the global and per-channel configuration with Get/Set commands, builds signal groups from that
 * configuration, and turns streamed data packets into raw samples. InitializeSignalGroups computes
 * the byte sizes of the MEMS, biopotential and external-sensor blocks that
 * ProcessPacketForSignalData later steps through, so the groups must be rebuilt whenever the
 * configuration changes. ProcessPacketForStatusData tracks packet numbers, pads gaps and reads the
 * status word, and it can tell ProcessPacketForSignalData to drop one packet through a shared
 * flag. Both run under ProcessPacketMutex, which StartAcquisition and Connect also take to reset
 * the counters. A 5-second watchdog timer, re-armed by each status packet, turns silence during
 * acquisition into a disconnection error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;



using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using RaldaRex.Devices.BioRadio.Configuration;
using System.Xml.Serialization;
using RaldaRex.Devices.BioRadio.Signals;
using System.Threading;

namespace RaldaRex.Devices.BioRadio
{
	/// <summary>
	/// Beyond the shared DaqDevice behaviour, it keeps the packet-numbering counters, the watchdog
	/// state and the four signal groups (biopotential, MEMS, pulse ox, auxiliary) whose sizes fix
	/// where each value sits in a data packet.
	/// </summary>
	public class BioRadioDevice : DaqDevice
	{
		private const int MaxPulseOxCounterValue = 255;
		private const int PacketVersion = 0x0;
		private const int PacketIdIndex = 1;
		private const int WristStatusIndex = 13;
		private const int RingStatusIndex = 0xF;
		private const int Ring1DataIndex = 16;
		private const int DateTimeTolerance = 10;
		private const int DataPackageSizeAuxiliary = 2;
		private const int DataPackageSizePulseOx = 5;
		internal enum PulseOxDataQuality : int
		{
			NoSampleDuringPulseSignal = 0,
			HighSignalQuality = 1,
			LowNoPulseSignal = 2,
			LowMarginalSignalQuality = 3
		}


		private byte maskValidPulseOxData = 0x80;
		private byte maskSensorDisconnect = 0x40;
		private byte maskArtifact = 0x20;
		private byte maskOutofTrack = 0x10;
		private byte maskSensorAlarm = 0x08;
		private byte maskQuality = 0x6;
		/// <summary>
		/// maskSPO2 and maskHR split byte 4 of a pulse-ox block: the low seven bits are SpO2 and
		/// the top bit is the lowest bit of the 9-bit heart rate.
		/// </summary>
		private byte maskSPO2 = 0x7F;
		private byte maskHR = 0x80;

		private const int MemsChannelSignalsTotal = 6;
		private const int AccelSignalCount = 3;
		private const int GyroSignalCount = 3;


		/// <summary>
		/// Size of the gap found by the last HandleDroppedPackets call; the
		/// Get...DroppedSampleCount methods read it, and it is cleared again after each parsed
		/// signal packet.
		/// </summary>
		private uint tempDroppedPacketCount = 0;
		/// <summary>
		/// Count of the last accepted packet, taken relative to firstPacketId and wrapping within
		/// 0..65535; every parsed raw sample is stamped with it.
		/// </summary>
		private uint lastPacketCount = 0;
		/// <summary>
		/// Running total of missing packets since the last StartAcquisition.
		/// </summary>
		private ulong droppedPacketCount = 0;


		private const int SizeOfStatusWord = 2;
		private const int SizeOfPacketNumber = 2;

		/// <summary>
		/// If no status packet arrives for this long while the watchdog is armed, WatchDogExpired
		/// treats the device as disconnected.
		/// </summary>
		private const int WatchdogTimeoutMilliseconds = 5000;


		/// <summary>
		/// Read and written only under a lock on DaqWatchdogTimer, so a reset from the packet
		/// thread cannot re-arm a timer that was just disabled.
		/// </summary>
		private bool watchdogEnabled = false;

		/// <summary>
		/// Packets seen since StartAcquisition, including padded gaps; at 8 ms per packet it gives
		/// the button times and TotalAcquisitionTime.
		/// </summary>
		long totalPackets = 0;

		private EventHandler<BioRadioButtonEventArgs> eventMarkerButtonPushed = null;

		BatteryInfo batteryInfo;
		/// <summary>
		/// Packet id of the first status packet after Connect or StartAcquisition; packet counts
		/// are taken relative to it, and null means the next packet sets it.
		/// </summary>
		private ushort? firstPacketId = null;
		/// <summary>
		/// Bytes of MEMS data per sample frame: 12 (six 16-bit values) when the MEMS channel is
		/// enabled, else 0.
		/// </summary>
		private int SizeOfIntSensorData;
		/// <summary>
		/// Serializes packet parsing with the counter resets in StartAcquisition and Connect.
		/// </summary>
		private Mutex ProcessPacketMutex = new Mutex();


		protected BioRadioDevice() : base(false) { }

		/// <summary>
		/// Builds a device for real hardware: it connects and reads the device id. If an
		/// event-marker transition is configured, it forces that transition to edge sensitivity and
		/// writes the channel back to the device.
		/// </summary>
		internal BioRadioDevice(HardwareLinkHandler connection, string name)
			: base(connection, name, null)
		{
			// The timer is created stopped; EnableDaqWatchDog arms it when acquisition starts.
			DaqWatchdogTimer = new System.Threading.Timer(WatchDogExpired, null, Timeout.Infinite, WatchdogTimeoutMilliseconds);
				
			
			try
			{
				Connection.UsesChecksum = true;
				Connect();

				base.GetDeviceId();

				if( Config != null )
				{
					if (!IsVirtualMode && this.Config.EventMarkerChannel.Transition != TransitionSensitivity.None)
					{
						this.Config.EventMarkerChannel.Transition = TransitionSensitivity.Edge;
						this.SetChannelConfig(this.Config.EventMarkerChannel);
					}
				}
				
			}
			finally
			{
				Connection.UsesChecksum = true;
			}

			connection.UsesChecksum = true;

			IsDeviceLocked = false;
		}

		/// <summary>
		/// Builds a device from a supplied configuration without connecting; because Config is
		/// already set, InitializeSignalGroups skips the device query and only builds the groups.
		/// </summary>
		internal BioRadioDevice(HardwareLinkHandler connection, string name, BioRadioConfiguration config)
			: base(true)
		{
			this.Name = name;
			this.Config = config;
			this.Connection = connection;
			this.InitializeSignalGroups(null);
		}

		/// <summary>
		/// Refreshes battery data only when not acquiring; during acquisition the streamed status
		/// words update batteryInfo instead.
		/// </summary>
		private void CheckBatteryStatus( object state )
		{
			if (!IsAcquiring)
				GetDeviceStatus();
		}


		internal BioRadioDevice(HardwareLinkHandler connection, string name, int signalBufferSize) : base(connection, name, signalBufferSize)
		{
			connection.UsesChecksum = true;
			IsDeviceLocked = false;
		}


		internal Timer DaqWatchdogTimer { get; set; }

		/// <summary>
		/// Runs on a timer thread when no status packet reset the watchdog within 5 seconds. It
		/// clears the acquisition state, disconnects, and reports DeviceDisconnected through
		/// OnCommuncationError.
		/// </summary>
		internal void WatchDogExpired( object state )
		{
			// Disabling first stops the periodic timer from firing again while the disconnect is
			// in progress.
			DisableDaqWatchdog();
			TraceManager.FunctionEntry(this, MethodBase.GetCurrentMethod().Name);
		
			this.IsAcquiring = false;
			
			Disconnect();
			
			CommunicationErrorArgs args = new CommunicationErrorArgs();
			args.Error = CommunicationErrorArgs.DaqDeviceError.DeviceDisconnected;
			
			OnCommuncationError(args);

			TraceManager.FunctionExit();
		}

		/// <summary>
		/// Called for every status packet; in virtual mode there is no hardware stream, so the
		/// timer is left alone.
		/// </summary>
		internal void ResetDaqWatchdog()
		{
			if (!IsVirtualMode)
			{
				lock (DaqWatchdogTimer)
				{
					// Re-arms only while enabled, so a packet arriving after DisableDaqWatchdog
					// does not restart the timer.
					if (watchdogEnabled)
						DaqWatchdogTimer.Change(WatchdogTimeoutMilliseconds, WatchdogTimeoutMilliseconds);
				}
			}
		}

		/// <summary>
		/// Arms the timer with a 5-second first expiry and the same period.
		/// </summary>
		internal void EnableDaqWatchDog()
		{
			lock (DaqWatchdogTimer)
			{
				watchdogEnabled = true;
				DaqWatchdogTimer.Change(WatchdogTimeoutMilliseconds, WatchdogTimeoutMilliseconds);
			}
		}

		internal void DisableDaqWatchdog()
		{
			lock (DaqWatchdogTimer)
			{
				if (watchdogEnabled)
				{
					watchdogEnabled = false;
					DaqWatchdogTimer.Change(Timeout.Infinite, Timeout.Infinite);
				}
			}
		}


		/// <summary>
		/// Stops parsing before telling the device to stop; in virtual mode only the local state
		/// changes.
		/// </summary>
		public override void StopAcquisition()
		{

			TraceManager.FunctionEntry(this, MethodBase.GetCurrentMethod().Name);

			this.IsAcquiring = false;

			// After this, signal packets that still arrive are no longer parsed into the streams.
			base.Connection.DataMessageReceived -= this.ProcessPacketForSignalData;
						
			if (!IsVirtualMode)
			{
				// The watchdog is disabled before the stop command, so the silence that follows is
				// not reported as a disconnection.
				DisableDaqWatchdog();
				SendStopCommand();
			}

			TraceManager.FunctionExit();
		}

		internal override bool WaitForStatusInitialization()
		{
			return true;
		}

		/// <summary>
		/// Resets every signal and the packet counters under ProcessPacketMutex, so no packet is
		/// parsed halfway through the reset; it then sends the start command and arms the watchdog.
		/// If already acquiring, it skips the reset and the second subscription but still clears
		/// firstPacketId and the dropped count.
		/// </summary>
		public override void StartAcquisition()
		{

			try
			{
				ProcessPacketMutex.WaitOne();

				if (!IsDeviceLocked)
					LockDevice();

				if (!this.IsAcquiring)
				{
					foreach (SignalGroup group in this.SignalGroups)
					{
						foreach (BioRadioSignal signal in group)
						{
							signal.Reset();
						}
					}

					LastPacketCount = 0;
					totalPackets = 0;

					base.Connection.DataMessageReceived += this.ProcessPacketForSignalData;

					this.IsAcquiring = true;
				}

				// Clearing the baseline makes the first status packet after the start count as
				// packet 0.
				firstPacketId = null;
			}
			finally
			{
				ProcessPacketMutex.ReleaseMutex();
			}

			DroppedPacketCount = 0;

			if (!IsVirtualMode)
			{
				try
				{
					SendStartCommand();
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.TraceError(string.Format("Exception thrown at StartAcquisition: {0}", ex.Message));
					// If the start command fails, IsAcquiring is cleared and the data handler
					// unsubscribed, so a retry subscribes it once.
					base.Connection.DataMessageReceived -= this.ProcessPacketForSignalData;
					this.IsAcquiring = false;
					throw;
				}

				// Armed only after the start command succeeded, so a failed start leaves no timer
				// running.
				EnableDaqWatchDog();
			}
		}

		/// <summary>
		/// Start and stop are vendor-specific commands that differ only in their one-byte payload,
		/// 0x2 for start and 0x3 for stop.
		/// </summary>
		private void SendStartCommand()
		{
			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.VendorSpecific;
			packet.Data = new byte[] { 0x2 };

			base.Connection.SendCommand(packet, 5, 1000);
		}

		private void SendStopCommand()
		{
			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.VendorSpecific;
			packet.Data = new byte[] { 0x3 };

			base.Connection.SendCommand(packet, 5, 1000);
		}
        
		internal override DeviceTypeCode DeviceType
		{
            get { return DeviceTypeCode.BioRadio; }
		}


		/// <summary>
		/// Clears the packet-id baseline under the mutex, so packet numbering restarts with the
		/// first packet after a reconnect.
		/// </summary>
		public override bool Connect()
		{
            try
            {
                ProcessPacketMutex.WaitOne();
                firstPacketId = null;
                return base.Connect();
            }
            finally
            {
                ProcessPacketMutex.ReleaseMutex();
            }
		}

		public override void Disconnect()
		{
			base.Disconnect();
		}

		public override void SetDeviceTime()
		{
			// If the device is locked, it is unlocked to set the clock and locked again
			// afterwards, also when a command or the tolerance check throws.
			bool releaseLock = this.IsDeviceLocked;

			if (releaseLock)
				UnlockDevice();

			try
			{
				DateTime now = DateTime.Now;
				SetDeviceTime(now);

				DateTime setNow = GetDeviceTime();

				double difference = (setNow - now).TotalSeconds;

				// Example: if the device reads back 12 seconds after the host time, 12 exceeds the
				// 10-second tolerance and the call throws, after the finally block has restored
				// the lock.
				if (Math.Abs( difference) > DateTimeTolerance)
				{
					throw new Exception(string.Format("System time and device time out of tolerance +/- {0}", DateTimeTolerance));
				}
			}
			finally
			{
				if (releaseLock)
					LockDevice();
			}
		}


		/// <summary>
		/// Sends Get with sub-command 0x03 and rebuilds a DateTime from bytes 1 to 7 of the reply.
		/// </summary>
		public DateTime GetDeviceTime()
		{

			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");

			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Get;
			packet.Data = new byte[] { 0x03 };

			DeviceDataPacket retVal = base.Connection.SendCommand(packet, 5, 1000);

			// Reversing bytes 1..7 puts seconds at 1, minutes at 2, hours at 3, day at 4 and month
			// at 5. It also swaps the two year bytes into 6..7, so on a little-endian host
			// BitConverter reads the big-endian year correctly.
			Array.Reverse(retVal.Data, 1, 7);

			// Reconstruct time from data returned by BioRadio.
			Int16 year = BitConverter.ToInt16(retVal.Data, 6);
			byte month = retVal.Data[5];
			byte day = retVal.Data[4];
			byte hour = retVal.Data[3];
			byte minute = retVal.Data[2];
			byte second = retVal.Data[1];

			DateTime deviceTime;

			try
			{
				deviceTime = new DateTime(year, month, day, hour, minute, second);
			}
			catch (Exception)
			{
				// Fields that do not form a valid date yield 1970-01-01 instead of an exception.
				deviceTime = new DateTime(1970, 1, 1, 0, 0, 0);
			}

			TraceManager.FunctionExit();

			return deviceTime;

		}

		/// <summary>
		/// Rebuilds all four signal groups from Config and recomputes the per-frame byte sizes that
		/// ProcessPacketForSignalData uses. With no Config it first connects and reads the
		/// configuration from the device; if Config is still null after that, nothing is rebuilt.
		/// </summary>
		internal override void InitializeSignalGroups(int? signalBufferSize)
		{

			if (this.Config == null)
			{
				Connect();
				GetConfiguration();
			}

			if (this.Config != null)
			{
				SizeOfIntSensorData = (this.Config.MemsChannel.Enabled) ? 12 : 0;
				SizeOfBioPotentialGroupData = 0;
				SizeOfExtSensorData = 0;

				// Biopotential must come first: InitializeBiopotentialChannels clears
				// SignalGroups, so any group added before it would be lost.
				InitializeBiopotentialChannels(signalBufferSize);
				InitializeMemsChannels(signalBufferSize);
				InitializeExternalSensorSignals(signalBufferSize);
			}
			
		}

		private void InitializeExternalSensorSignals(int? signalBufferSize)
		{
			// Change so there can be a pulse ox and an aux
			this.InitializePulseOxSignalGroups(signalBufferSize);
			this.InitializeAuxiliarySignalGroups(signalBufferSize);

		}

		/// <summary>
		/// Creates three signals per enabled pulse-ox sensor, in the order heart rate, SpO2, PPG.
		/// ProcessPulseOxDataFromByteArray relies on this order when it indexes the group as
		/// sensor*3+0, +1 and +2. Each sensor adds 5 bytes to the external block.
		/// </summary>
		private void InitializePulseOxSignalGroups(int? signalBufferSize)
		{
			int extraDataCount = 0;

			SignalGroup group = new SignalGroup();
			group.Name = "PulseOx";

			foreach (PulseOxChannelConfiguration sensorConfig in Config.ExternalSensors.OfType<PulseOxChannelConfiguration>().Where( c => c.Enabled))
			{
				var heartRateSignal = new HeartRateSignal(group, signalBufferSize, sensorConfig);
				var spo2Signal = new SpO2Signal(group, signalBufferSize, sensorConfig);
				var ppgSignal = new PpgSignal(group, signalBufferSize, sensorConfig);

				extraDataCount = extraDataCount + DataPackageSizePulseOx;
			}

			// The group is added and assigned even when no sensor is enabled.
			SignalGroups.Add(group);
			PulseOxSignals = group;
			SizeOfExtSensorData = SizeOfExtSensorData + extraDataCount;
		}

		/// <summary>
		/// Creates one signal and 2 bytes of external data per enabled auxiliary sensor. Example:
		/// two pulse-ox sensors and one auxiliary sensor give SizeOfExtSensorData = 5 + 5 + 2 = 12.
		/// </summary>
		private void InitializeAuxiliarySignalGroups(int? signalBufferSize)
		{
			int extraDataCount = 0;


			SignalGroup group = new SignalGroup();
			group.Name = "Auxiliary";

			foreach (AuxiliaryChannelConfiguration sensorConfig in Config.ExternalSensors.OfType<AuxiliaryChannelConfiguration>().Where(c => c.Enabled))
			{
				new AuxiliarySignal(group, signalBufferSize, sensorConfig);
				extraDataCount = extraDataCount + DataPackageSizeAuxiliary;

			}

			SignalGroups.Add(group);
			AuxiliarySignals = group;
			SizeOfExtSensorData = SizeOfExtSensorData + extraDataCount;
		}

		/// <summary>
		/// Creates a GSR or biopotential signal for each enabled channel within the channel limit,
		/// and sizes the biopotential block from their summed bit resolutions.
		/// </summary>
		private void InitializeBiopotentialChannels(int? signalBufferSize)
		{
			SignalGroup signalGroup = new SignalGroup();
			signalGroup.Name = "BioPotential";
			int extraDataSize = 0;

			this.SignalGroups.Clear();
			// Differential termination allows channel indexes up to 8, any other termination up to
			// 4; enabled channels beyond that get no signal and no space in the packet.
			int maxChannelIndex = this.Config.Termination == BioPotentialTermination.Differential ? 8 : 4;

			foreach (BioPotentialChannelConfiguration channelConfig in this.Config.BioPotentialChannels.Where(x => x.Enabled))
			{
				if( channelConfig.ChannelIndex <= maxChannelIndex)
				{
					if (channelConfig.OperationMode == BioPotentialChannelMode.GSR)
					{
						new GsrSignal(signalGroup, signalBufferSize, this.Config.SampleRate, channelConfig);
					}
					else
					{
						new BioPotentialSignal(signalGroup, signalBufferSize, this.Config.SampleRate, channelConfig);
					}

					extraDataSize = extraDataSize + channelConfig.BitResolution;
				}
			}


			// Bits per frame are the summed resolutions times SampleRate/250, rounded up to whole
			// bytes. Four 24-bit channels at 500 Hz give 192 bits, which is 24 bytes. Three 12-bit
			// channels at 250 Hz give 36 bits, which rounds up to 5 bytes. The division by 250 is
			// integer arithmetic done before the rounding.
			this.SizeOfBioPotentialGroupData = (int)Math.Ceiling((decimal)(extraDataSize * this.Config.SampleRate / 250) / 8);
			this.SignalGroups.Add(signalGroup);
			this.BioPotentialSignals = signalGroup;
		}


		/// <summary>
		/// Creates three accelerometer signals, then three gyroscope signals, when MEMS is enabled;
		/// ParseMemsChannel fills MemsSignals[0..5] in this order. The group is added even when
		/// MEMS is disabled.
		/// </summary>
		private void InitializeMemsChannels(int? signalBufferSize)
		{
			SignalGroup signalGroup = new SignalGroup();
			signalGroup.Name = "Mems";

			MemsChannelConfiguration memsConfig = Config.MemsChannel;

			if (memsConfig.Enabled)
			{
				for (int index = 0; index < AccelSignalCount; index++)
				{
					new AccelerometerSignal(signalGroup, signalBufferSize, Config.SampleRate, index, memsConfig);
				}

				for (int index = 0; index < GyroSignalCount; index++)
				{
					new GyroscopeSignal(signalGroup, signalBufferSize, Config.SampleRate, index, memsConfig);
				}
			}

			this.SignalGroups.Add(signalGroup);
			this.MemsSignals = signalGroup;

		}



		/// <summary>
		/// Handles the packet number and status word of each streamed packet. It re-arms the
		/// watchdog, converts the 16-bit packet id into a count relative to the first packet,
		/// detects and pads gaps, and records the count that the sample parsers stamp on their
		/// samples.
		/// </summary>
		internal override void ProcessPacketForStatusData(DeviceDataPacket packet)
		{

			try
			{
				ProcessPacketMutex.WaitOne();
		
				ResetDaqWatchdog();
			
			
				// The packet id is big-endian in bytes 0 and 1.
				ushort packetId = (ushort)(((packet.Data[0] << 8) | packet.Data[1]));

			
				if (firstPacketId == null)
					firstPacketId = packetId;

				// Unsigned 16-bit subtraction wraps, so ids that roll over past 65535 still give
				// increasing counts; for example, first id 65530 and id 4 give count 10.
				ushort packetCount = (ushort)(packetId - firstPacketId.Value);
				// A gap is any count other than last+1, except count 0, which is normal after a
				// rollover from 65535 or before any packet is counted. Example: last 10 and new 13
				// is a 2-packet gap, while last 65535 and new 0 is not a gap.
				if( (packetCount != this.LastPacketCount + 1 && packetCount > 0) || 
					(packetCount == 0 && this.lastPacketCount != 65535 && this.lastPacketCount != 0)  )
				{
					try
					{
						HandleDroppedPackets(packetCount);
						CommunicationErrorArgs args = new CommunicationErrorArgs();
						args.Error = CommunicationErrorArgs.DaqDeviceError.DaqGap;
						OnCommuncationError(args);
					}
					catch (PacketDecrementException)
					{
						// A small backward step is rejected: the count, the status word and the
						// totals stay unchanged, and the next ProcessPacketForSignalData call
						// returns without parsing.
						skipProcessingCurrentPacket = true;
						return;
					}
				}

				// Counted only for accepted packets; HandleDroppedPackets has already added any
				// missing ones.
				totalPackets++;
			
				// The status word follows the 2-byte packet number.
				ParseStatusWordFromStream(packet.Data.Skip(SizeOfPacketNumber).ToArray());
				
				LastPacketCount = packetCount;
			}
			finally
			{
				ProcessPacketMutex.ReleaseMutex();	
			}
		}

		/// <summary>
		/// Set by ProcessPacketForStatusData when it rejects a packet, and cleared by the next
		/// ProcessPacketForSignalData call, which then returns without parsing.
		/// </summary>
		private bool skipProcessingCurrentPacket = false;

		/// <summary>
		/// Parses the samples of a Vendor_0xb0 packet and ignores other commands. After the 2-byte
		/// packet id and 2-byte status word come two sample frames. Each frame holds the MEMS,
		/// biopotential and external-sensor blocks, in that order, with the sizes computed by
		/// InitializeSignalGroups.
		/// </summary>
		internal override void ProcessPacketForSignalData(DeviceDataPacket packet)
		{
			if( skipProcessingCurrentPacket)
			{
				skipProcessingCurrentPacket = false;
				return;
			}

		    try
		    {
		        ProcessPacketMutex.WaitOne();

		        int packetIndex = 0;

		        if (packet.Command == DeviceDataPacket.DeviceCommand.Vendor_0xb0)
		        {
		            packetIndex = packetIndex + SizeOfPacketNumber; // packet Id
		            packetIndex = packetIndex + SizeOfStatusWord; // StatusWord

		            // Example: with MEMS enabled, a 24-byte biopotential block and a 12-byte
		            // external block, frame one starts at byte 4 and frame two at 4 + 12 + 24 + 12
		            // = 52.
		            for (int packetCounter = 0; packetCounter < 2; packetCounter++)
		            {
		                ParseMemsChannel(packet.Data, packetIndex);
		                packetIndex = packetIndex + SizeOfIntSensorData;

		                ParseBioPotentialChannels(packet.Data, packetIndex);
		                packetIndex = packetIndex + this.SizeOfBioPotentialGroupData;

		                ParseExternalChannels(packet.Data, packetIndex);
		                packetIndex = packetIndex + this.SizeOfExtSensorData;
		            }

		            // A parsed packet closes the last gap, so its dropped count is cleared.
		            tempDroppedPacketCount = 0;
		        }
		    }
		    finally
		    {
		        ProcessPacketMutex.ReleaseMutex();
		    }


		}


		private void ParseIntSensorData(byte[] packet, int packetIndex)
		{

		}

		/// <summary>
		/// Reads SampleRate/250 rounds of samples. Each round takes one sample per biopotential
		/// signal, in group order, from a continuous bit stream, so a sample may start in the
		/// middle of a byte. Every sample is stamped with LastPacketCount.
		/// </summary>
		private void ParseBioPotentialChannels(byte[] packet, int packetIndex)
		{
			int currentBytePos = packetIndex;
			int currentBitPos = 0;
			int numberOfBioPotentialSignals = 0;

			int packetsToGettingAllBioPotentialSamples =  Config.SampleRate / 250;
			for (int packetCount = 0; packetCount < packetsToGettingAllBioPotentialSamples; packetCount++)
			{
				int bitsUntilNextSample = 0;

				foreach (BioPotentialSignal bioPotentialSignal in this.BioPotentialSignals)
				{
					bitsUntilNextSample = ((BioPotentialChannelConfiguration)bioPotentialSignal.Configuration).BitResolution;
					long sensorInt = ExtractBioPotentialValueFromByteArray(packet, currentBytePos, (uint)currentBitPos, (uint)bitsUntilNextSample);

					AddRawSampleToStream(this.LastPacketCount, bioPotentialSignal, sensorInt);
					
					// Example: at byte 10 bit 0, a 12-bit sample moves the position to byte 11 bit
					// 4, and a second 12-bit sample then moves it to byte 13 bit 0.
					currentBytePos = currentBytePos + (currentBitPos + bitsUntilNextSample) / 8;
					currentBitPos = (currentBitPos + bitsUntilNextSample) % 8;
					numberOfBioPotentialSignals++;

					if( numberOfBioPotentialSignals >= this.BioPotentialSignals.Count )
					{
						numberOfBioPotentialSignals = 0;
						break;
					}
				}

				
			}
		}

		/// <summary>
		/// Reads one signed big-endian value of 12, 16 or 24 bits from source[currentBytePos] and
		/// sign-extends it to an int. The value starts at bit 0 (the high nibble) or bit 4 (the low
		/// nibble) of that byte. Any other start bit or length throws.
		/// </summary>
		internal static int ExtractBioPotentialValueFromByteArray(byte[] source, int currentBytePos, uint startBitPosition, uint length )
		{

			if (!(startBitPosition + length <= 32 &&
				((startBitPosition == 0) || (startBitPosition == 4)) &&
				((length == 12) || (length == 16) || (length == 24)) &&
				(currentBytePos <= source.Length - 1)))
			{
				string error = string.Format("ExtractIntFromByteArray() instructed to unpack bits from invalid bit position or for invalid length.");
				throw new Exception(error);
			}

			uint data;
			int integer;

			int npos = (int)(startBitPosition);
			int shift = 32 - (int)length;

			byte BitMask = (npos == 4) ? (byte)0x0F : (byte)0xFF;
			bool LastByteHasSignBit = (npos == 4);

			switch (length)
			{
				case 12:
					// Shift counts bind after the addition and subtraction, so this is b0 << (4 +
					// npos) | b1 >> (4 - npos). At npos 0 it takes all of b0 and the high nibble
					// of b1; at npos 4, the low nibble of b0 and all of b1.
					data = ((uint)(source[currentBytePos] & BitMask) << 4 + npos | (uint)(source[currentBytePos + 1]) >> 4 - npos);

					break;

				case 16:
					// At npos 4 the value spans three bytes: the low nibble of b0, all of b1, and
					// the high nibble of b2.
					data = (uint)((source[currentBytePos] & BitMask) << 8 + npos | source[currentBytePos + 1] << npos |
												( LastByteHasSignBit ? source[currentBytePos + 2] >> npos : 0 ));

					break;

				default:
					data = (uint)((source[currentBytePos] & BitMask) << 16 + npos | source[currentBytePos + 1] << 8 + npos | source[currentBytePos + 2] << npos | 
												( LastByteHasSignBit ? source[currentBytePos + 3] >> npos : 0 ));
					break;

			}

			// Shifting the value to the top of the int and back with an arithmetic shift copies
			// its top bit into the upper bits. For 12 bits, 0xFFF becomes -1, 0x800 becomes -2048,
			// and 0x7FF stays 2047.
			integer = (int)data << shift >> shift;

			return integer;

		}

		/// <summary>
		/// Walks the enabled external sensors in configuration order, consuming 5 bytes per
		/// pulse-ox sensor and 2 per auxiliary sensor. Separate counters select the matching slot
		/// in each group, and sensors of other type codes consume no bytes.
		/// </summary>
		private void ParseExternalChannels(byte[] packet, int packetIndex)
		{
			int auxiliaryChannelCounter = 0;
			int pulseOxChannelCounter = 0;

			foreach( var sensorConfig in Config.ExternalSensors.Where( s => s.Enabled) )
			{
				switch (sensorConfig.TypeCode)
				{
					case ChannelTypeCode.Auxiliary:
						this.ProcessAuxiliaryDataFromByteArray(packet, packetIndex, auxiliaryChannelCounter);
						packetIndex = packetIndex + DataPackageSizeAuxiliary;
						auxiliaryChannelCounter++;
						break;

					case ChannelTypeCode.PulseOx:
						this.ProcessPulseOxDataFromByteArray(packet, packetIndex, pulseOxChannelCounter);
						pulseOxChannelCounter++;
						packetIndex = packetIndex + DataPackageSizePulseOx;
						break;
				}

			}
		}


		/// <summary>
		/// Reads six big-endian signed 16-bit values into MemsSignals in order, three accelerometer
		/// values and then three gyroscope values; nothing is read when MEMS is disabled.
		/// </summary>
		private void ParseMemsChannel(byte[] packet, int currentBytePos)
		{
			int imuSensorInt = 0;

			if( this.Config.MemsChannel.Enabled )
			{
				// check to make sure we will not access past end of packet. 12 bytes of IMU data.
				if (currentBytePos > packet.Length - 12)
				{
					string error = string.Format("ParseMemsChannel() instructed to unpack bits from invalid bit position or for invalid length.");
					throw new Exception(error);
				}

				for (int index = 0; index < MemsChannelSignalsTotal; index++)
				{

					//isolate the integer from byte array
					imuSensorInt = (short)((packet[currentBytePos] << 8) | packet[currentBytePos + 1]);
			
					//add data to streamer.
					AddRawSampleToStream( this.LastPacketCount , (BioRadioSignal)this.MemsSignals[index], imuSensorInt);
					// update indexes for next signal.
					currentBytePos = currentBytePos + 2;
				}
			}
		}

		/// <summary>
		/// Decodes one 5-byte pulse-ox block: byte 0 is status, and bytes 1–2 are a big-endian
		/// infrared value. Bytes 3–4 pack a 9-bit heart rate and a 7-bit SpO2. The values go to the
		/// three signals of sensor noninChannelCounter.
		/// </summary>
		internal void ProcessPulseOxDataFromByteArray(byte[] packet, int currentBytePos, int noninChannelCounter)
		{
			// check to make sure we will not access past end of packet. PulseOx packet size is 5.
			if (currentBytePos > packet.Length - DataPackageSizePulseOx )
			{
				string error = string.Format("ExtractExternalDataFromByteArray() instructed to unpack bits from invalid bit position or for invalid length.");
				throw new Exception(error);
			}

			//isolate the integer from byte array
			var status = packet[currentBytePos];
			ushort infrared = (ushort)((packet[currentBytePos + 1] << 8) | packet[currentBytePos + 2]);
			// Heart rate is byte 3 shifted up one bit plus the top bit of byte 4. Example: byte 3
			// = 0x3C and byte 4 = 0xE2 give heart rate 120 + 1 = 121 and SpO2 0x62 = 98.
			ushort heartRate = (ushort)((packet[currentBytePos + 3] << 1) | ((packet[currentBytePos + 4] & maskHR) >> 7));
			ushort spo2 = (ushort)((packet[currentBytePos + 4] & maskSPO2));

			//add data to streamer.

			this.AddRawSampleToStream(this.LastPacketCount, (BioRadioSignal)PulseOxSignals[noninChannelCounter * 3 + 2], infrared);
			this.AddRawSampleToStream(this.LastPacketCount, (BioRadioSignal)PulseOxSignals[noninChannelCounter * 3 + 0], heartRate);
			this.AddRawSampleToStream(this.LastPacketCount, (BioRadioSignal)PulseOxSignals[noninChannelCounter * 3 + 1], spo2);
		}


		/// <summary>
		/// Reads the 2-byte status word: bit 7 is the event-marker button, and bits 6–4 select what
		/// the 12-bit value in the rest of the word reports.
		/// </summary>
		private void ParseStatusWordFromStream(byte[] packet)
		{
			if ((packet[0] & 0x80) == 0x80)
			{
				// The button time is packets so far times 8 ms. Handlers run on the thread calling
				// ProcessPacketForStatusData, while ProcessPacketMutex is held.
				TimeSpan span = TimeSpan.FromMilliseconds((totalPackets) * 8); // 1 packet ever 8 ms at 250 Hz

				eventMarkerButtonPushed?.Invoke(this, new BioRadioButtonEventArgs() { PressedTime = span });
			}

			BioRadioStatusCode statusCode = (BioRadioStatusCode)((packet[0] & 0x70) >> 4);
			ushort data = (ushort)(((packet[0] & 0x0F) << 8) | packet[1]);

			switch (statusCode)
			{
				case BioRadioStatusCode.RSSI:
					break;
				case BioRadioStatusCode.SDCardRemain:
					break;
				case BioRadioStatusCode.BatteryVoltage:
					// Only the battery voltage is kept. Example: a value of 1700 gives 1700 ×
					// 0.00244 = 4.148.
					batteryInfo.Voltage = data * 0.00244;
					break;
				case BioRadioStatusCode.BatteryCurrent:
					break;
				case BioRadioStatusCode.BatteryChargeState:
					break;
				case BioRadioStatusCode.DCDCTemperature:
					break;
				case BioRadioStatusCode.AmbientTemperature:
					break;
				case BioRadioStatusCode.ErrorCode:
					break;
			}
		}

		/// <summary>
		/// Takes the voltage from big-endian bytes 4–5 of a status command reply, with the same
		/// 0.00244 scale as the streamed status word.
		/// </summary>
		private void ParseStatusWordFromCommand(byte[] packet)
		{
			batteryInfo.Voltage = (ushort)((packet[4] << 8) | packet[5]) * 0.00244;
		}

		/// <summary>
		/// Reads one big-endian unsigned 16-bit auxiliary value into group slot
		/// AuxiliaryChannelCounter.
		/// </summary>
		internal void ProcessAuxiliaryDataFromByteArray( byte[] packet, int currentBytePos, int AuxiliaryChannelCounter)
		{
			// check to make sure we will not access past end of packet. auxiliary packet size is 2.
			if (currentBytePos > packet.Length - DataPackageSizeAuxiliary)
			{
				string error = string.Format("ExtractExternalDataFromByteArray() instructed to unpack bits from invalid bit position or for invalid length.");
				throw new Exception(error);
			}

			//isolate the integer from byte array
			int analogInput = (ushort)((packet[currentBytePos] << 8) | packet[currentBytePos + 1]);

			//add data to streamer.
			this.AddRawSampleToStream(this.LastPacketCount, (BioRadioSignal)this.AuxiliarySignals[AuxiliaryChannelCounter], analogInput);

		}


		/// <summary>
		/// Samples are stamped with this count, and gap detection compares new counts against it.
		/// </summary>
		public uint LastPacketCount
		{
			get
			{
				return lastPacketCount;
			}
			internal set
			{
				lastPacketCount = value;
			}
		}


		public ulong DroppedPacketCount
		{
			get
			{
				return droppedPacketCount;
			}
			private set
			{
				droppedPacketCount = value;
			}
		}

		/// <summary>
		/// Works out how many packets are missing between the last accepted count and
		/// newPacketCount, and pads every group with that many packets of RawPadValue samples. It
		/// then adds the number to DroppedPacketCount and totalPackets so that times stay aligned.
		/// A backward step of up to 70 throws PacketDecrementException instead.
		/// </summary>
		private void HandleDroppedPackets(ushort newPacketCount)
		{
			tempDroppedPacketCount = 0;

			// Account for rollover.
			if (this.lastPacketCount == 65535)
			{
				// After 65535 the counter wraps to 0, so packets 0 to newPacketCount-1 are
				// missing; a new count of 3 means 3 dropped.
				tempDroppedPacketCount = newPacketCount;
			}
			else if (newPacketCount <= this.lastPacketCount)
			{
				uint decrementAmount = lastPacketCount - newPacketCount;
				// Backward steps of up to 70 count as repeated or out-of-order packets; larger
				// ones count as a wrap-around.
				if (decrementAmount <= 70)
				{
					throw new PacketDecrementException(decrementAmount);
				}
				else
				{
					// Example: last 65500 and new 5 give 35 + 5 = 40 missing packets (65501–65535
					// and 0–4).
					tempDroppedPacketCount = (65535 - lastPacketCount) + newPacketCount;
				}
			}
			else
			{
				// Example: last 10 and new 13 give 2 missing packets.
				tempDroppedPacketCount = newPacketCount - lastPacketCount - 1;
			}

			PadDroppedPackets();
			this.DroppedPacketCount = DroppedPacketCount + tempDroppedPacketCount;	
			totalPackets = totalPackets + tempDroppedPacketCount;
		}

		/// <summary>
		/// Per dropped packet, MEMS, auxiliary and pulse-ox signals get two pad samples each, one
		/// per frame. Biopotential signals get SampleRate/125, which is SampleRate/250 per frame
		/// times two. Pad samples are stamped with tick 0.
		/// </summary>
		private void PadDroppedPackets()
		{
			int bioPotentialDroppedSampleCount = GetDroppedBioPotentialSampleCount();
			int auxiliaryDroppedSampleCount = GetDroppedAuxiliarySampleCount();
			int pulseOxDroppedSampleCount = GetDroppedPulseOxSampleCount();
			int imuDroppedSampleCount = GetDroppedMotionSignalSampleCount();

			PadMotionSensorChannels(imuDroppedSampleCount);
			PadBioPotentialChannels(bioPotentialDroppedSampleCount);
			PadAuxiliaryChannels(auxiliaryDroppedSampleCount);
			PadPulseOxChannels(pulseOxDroppedSampleCount);
		}

		private int GetDroppedBioPotentialSampleCount()
		{
			int bioPotentialDroppedSampleCount = 0;
			if( this.BioPotentialSignals.Any())
			{
				// Example: SampleRate 500 and 3 dropped packets give 4 × 3 = 12 pad samples per
				// biopotential signal.
				int numPacketsToGetAllBiopotentialSampls = Config.SampleRate / 125;
				bioPotentialDroppedSampleCount = numPacketsToGetAllBiopotentialSampls * ((int)this.tempDroppedPacketCount);
			}
			return bioPotentialDroppedSampleCount;
		}

		private int GetDroppedMotionSignalSampleCount()
		{
			int imuDroppedSampleCount = 0;
			if (this.MemsSignals.Any())
			{
				imuDroppedSampleCount = 2 * ((int)this.tempDroppedPacketCount);
			}
			return imuDroppedSampleCount;
		}

		private int GetDroppedAuxiliarySampleCount()
		{
			int auxiliaryDroppedSampleCount = 0;
			if (this.AuxiliarySignals.Any())
			{
				auxiliaryDroppedSampleCount = 2 * ((int)this.tempDroppedPacketCount);
			}
			return auxiliaryDroppedSampleCount;
		}

		private int GetDroppedPulseOxSampleCount()
		{
			int pulseOxDroppedSampleCount = 0;
			if (this.PulseOxSignals.Any())
			{
				pulseOxDroppedSampleCount = 2 * ((int)this.tempDroppedPacketCount);
			}
			return pulseOxDroppedSampleCount;
		}

		private void PadMotionSensorChannels(int samplesToPad)
		{
			for (int sampleIndex = 0; sampleIndex < samplesToPad; sampleIndex++)
			{
				foreach (BioRadioSignal memsSignal in this.MemsSignals)
				{
					AddRawSampleToStream(0, memsSignal, BioRadioSignal.RawPadValue);
				}
			}
		}

		private void PadBioPotentialChannels(int samplesToPad)
		{

			for (int sampleIndex = 0; sampleIndex < samplesToPad; sampleIndex++)
			{
				foreach (BioRadioSignal signal in this.BioPotentialSignals)
				{
					AddRawSampleToStream(0, signal, BioRadioSignal.RawPadValue);
				}
			}
		}

		private void PadAuxiliaryChannels(int samplesToPad)
		{
			for (int sampleIndex = 0; sampleIndex < samplesToPad; sampleIndex++)
			{
				foreach (BioRadioSignal signal in this.AuxiliarySignals)
				{
					AddRawSampleToStream(0, signal, BioRadioSignal.RawPadValue);
				}
			}
		}

		private void PadPulseOxChannels(int samplesToPad)
		{
			for (int sampleIndex = 0; sampleIndex < samplesToPad; sampleIndex++)
			{
				foreach (BioRadioSignal signal in this.PulseOxSignals)
				{
					AddRawSampleToStream(0, signal, BioRadioSignal.RawPadValue);
				}
			}
		}


		internal BioRadioConfiguration Config { get; set; }

		public long TotalPackets
		{
			get { return totalPackets; }
			set { totalPackets = value; }
		}

		public event EventHandler<BioRadioButtonEventArgs> EventMarkerButtonPushed
		{
			add { eventMarkerButtonPushed += value; }
			remove { eventMarkerButtonPushed -= value; }
		}


		private ushort? FirstPacketId
		{
			get
			{
				return firstPacketId;
			}
			set
			{
				firstPacketId = value;
			}
		}
		
		private int SizeOfBioPotentialGroupData { get; set; }
		private int SizeOfExtSensorData { get; set; }


		/// <summary>
		/// Threadsafe add sample.
		/// </summary>
		internal void AddRawSampleToStream( uint ticks, BioRadioSignal signal, int value)
		{
			AddRawSampleToStream(ticks, signal, (long)value);
		}

		/// <summary>
		/// Adds one sample under a lock on the signal and skips disabled signals. On buffer
		/// overflow it flushes the signal's raw stream, raises OnSignalBufferOverflow and retries
		/// the add; a retry that overflows again repeats the cycle.
		/// </summary>
		internal void AddRawSampleToStream( uint ticks, BioRadioSignal signal, long value)
		{
			try
			{
				lock (signal)
				{
					if( signal.Enabled)
						signal.AddSample(ticks, value);
				}
			}
			catch (InternalBufferOverflowException)
			{
				signal.RawDataStream.Flush();
				OnSignalBufferOverflow(new SignalDataEventArgs(signal.Owner, signal));
				this.AddRawSampleToStream(ticks, signal, value);
			}
		}


		#region BioRadio Commands

		/// <summary>
		/// Sends Get with sub-command 0x01 and replaces Config with a configuration built from the
		/// reply after its first byte; channel details are not read here.
		/// </summary>
		internal BioRadioConfiguration GetCommonDAQParameters()
		{
			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");
			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Get;
			packet.Data = new byte[] { 0x01 };

			DeviceDataPacket retVal = base.Connection.SendCommand(packet, 5, 1000);

			Config = new BioRadioConfiguration(retVal.Data.Skip(1).ToArray());

			TraceManager.FunctionExit();

			return Config;
		}

		/// <summary>
		/// Stores the configuration, then sends Set with sub-command 0x01 and a fixed 19-byte
		/// global block. Output of ToGlobalConfigByteArray longer than 19 bytes is cut; shorter
		/// output leaves the remaining bytes zero.
		/// </summary>
		internal void SetCommonDAQParameters(RaldaRex.Devices.BioRadio.Configuration.BioRadioConfiguration Config)
		{
			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");
			this.Config = Config;
			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Set;
			packet.Data = new byte[20];
			packet.Data[0] = 0x01;

			
			var channelConfig = Config.ToGlobalConfigByteArray();
			var lengthOfCopy = channelConfig.Length <= 19 ? channelConfig.Length : 19;

			Buffer.BlockCopy(channelConfig, 0, packet.Data, 1, lengthOfCopy );
			base.Connection.SendCommand(packet, 5, 1000);

			TraceManager.FunctionExit();
		}

		/// <summary>
		/// Sends Get with sub-command 0x02 and the channel index, which GetConfiguration passes
		/// 1-based; the factory picks the configuration type from the reply after its first byte.
		/// </summary>
		internal ChannelConfiguration GetChannelConfig(int channelIndex)
		{

			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");
			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Get;

			packet.Data = new byte[] { 0x02, (byte)channelIndex };

			DeviceDataPacket retVal = base.Connection.SendCommand(packet, 5, 1000);

			ChannelConfiguration channelConfig = ChannelConfigurationFactory.GetChannelConfiguration(retVal.Data.Skip(1).ToArray());
			TraceManager.FunctionExit();

			return channelConfig;

		}

		/// <summary>
		/// Sends Set with sub-command 0x02, followed by the channel's own byte form.
		/// </summary>
		internal void SetChannelConfig(ChannelConfiguration channelConfig)
		{
			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");
			byte[] channelConfigArray = channelConfig.GetBytes();

			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Set;
			packet.Data = new byte[channelConfigArray.Length + 1];
			packet.Data[0] = 0x02;
			Buffer.BlockCopy(channelConfigArray, 0, packet.Data, 1, channelConfigArray.Length);

			base.Connection.SendCommand(packet, 5, 1000);

			TraceManager.FunctionExit();
		}


		/// <summary>
		/// Reads the global configuration, then each channel from 1 to Channels.Count, and stores
		/// the result in Config. In virtual mode it returns the stored configuration without
		/// talking to the device.
		/// </summary>
		public BioRadioConfiguration GetConfiguration()
		{
			if (this.IsVirtualMode)
				return Config;

			try
			{
				TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");

				BioRadioConfiguration returnConfig = GetCommonDAQParameters();

				for (int index = 0; index < returnConfig.Channels.Count; index++)
				{
					try
					{
						ChannelConfiguration channelConfig = GetChannelConfig(index + 1);
						
						// Slots from index 10 on are replaced by the object the factory returned,
						// so their configuration type can change; the first ten keep their objects
						// and copy the values in.
						if( index >= 10 )
						{
							returnConfig.Channels[index] = channelConfig;
						}
						else
						{
							returnConfig.Channels[index].AssignFrom(channelConfig);
						}
					}
					catch (IndexOutOfRangeException)
					{
						break;
					}
				}

				Config = returnConfig;
				return returnConfig;
			}
			finally
			{
				TraceManager.FunctionExit();
			}
		}

		public void SetConfiguration(string filePath)
		{
			using (FileStream stream = File.OpenRead(filePath))
			{
				SetConfiguration(stream);
			}
		}

		/// <summary>
		/// Deserializes a BioRadioConfiguration from XML and applies it through the overload below.
		/// </summary>
		public void SetConfiguration(Stream stream)
		{
			XmlSerializer ser = new XmlSerializer(typeof(BioRadioConfiguration));
			SetConfiguration(ser.Deserialize(stream) as BioRadioConfiguration);
		}

		/// <summary>
		/// Writes the global block and every channel that is neither null nor a
		/// NotConnectedExternalSensor, reads the full configuration back, and throws if it differs
		/// from what was sent. On success, the signal groups are rebuilt for the new packet layout.
		/// </summary>
		public void SetConfiguration(BioRadioConfiguration Config)
		{
			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, MethodInfo.GetCurrentMethod().Name + "()");

			this.SetCommonDAQParameters(Config);

			
			foreach ( var channelConfig in Config.Channels.Where( c => (c != null) && !(c is NotConnectedExternalSensorConfiguration)) )
				SetChannelConfig(channelConfig);
			

			BioRadioConfiguration getConfig = GetConfiguration();

			// GetConfiguration has already made this.Config the read-back object, so the
			// configuration that was sent is compared with it, by value.
			if (!Config.Equals(getConfig))
			{
				throw new Exception("Set Configuration failed. The get value differs from the set value.");
			}

			this.Config = getConfig;
			
			// Needed after any configuration change, because the block sizes used to parse data
			// packets come from the configuration.
			this.InitializeSignalGroups(null);

			TraceManager.FunctionExit();
		}

		public void SaveConfiguration(string filePath)
		{

			using (FileStream stream = File.Create(filePath))
			{
				SaveConfiguration(stream);
			}

		}


		/// <summary>
		/// Serializes the current Config as XML; after GetConfiguration or SetConfiguration, Config
		/// is the configuration read back from the device.
		/// </summary>
		public void SaveConfiguration(Stream stream)
		{
			XmlSerializer ser = new XmlSerializer(typeof(BioRadioConfiguration));

			ser.Serialize(stream, this.Config);
		}


		/// <summary>
		/// Sends Get with sub-command 0x04 and takes the battery voltage from the reply after its
		/// first byte.
		/// </summary>
		internal void GetDeviceStatus()
		{
			TraceManager.FunctionEntry(System.Diagnostics.TraceLevel.Info, this, "GetBatteryLevel()");

			DeviceDataPacket packet = new DeviceDataPacket();
			packet.Command = DeviceDataPacket.DeviceCommand.Get;

			packet.Data = new byte[] { 0x04 };

			DeviceDataPacket retVal = base.Connection.SendCommand(packet, 5, 1000);

			ParseStatusWordFromCommand(retVal.Data.Skip(1).ToArray());

			TraceManager.FunctionExit();
		}
		#endregion


		#region Public Accessor properties

		/// <summary>
		/// Retrieve battery information.
		/// </summary>
		/// <returns>Returns battery information; voltage is in volts.</returns>
		public BatteryInfo GetBatteryInfo()
		{
			// During acquisition no command is sent, and the value is the one last taken from a
			// streamed status word.
			if( !IsAcquiring)
				GetDeviceStatus();
				
			return batteryInfo;
		}
		#endregion

		#region Signal Groups
		public SignalGroup PulseOxSignals { get; private set; }

		public SignalGroup AuxiliarySignals { get; private set; }

		public SignalGroup BioPotentialSignals { get; private set; }

		public SignalGroup MemsSignals { get; private set; }
		#endregion

		/// <summary>
		/// Counts 8 ms per packet, padded gaps included; for example, 1250 packets give 10 seconds.
		/// </summary>
		public TimeSpan TotalAcquisitionTime
		{
			get
			{
				return TimeSpan.FromMilliseconds(totalPackets * 8); // 1 packet ever 8 ms at 250 Hz
			}
		}
	}
}
