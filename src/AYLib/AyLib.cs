/*
 * Emulates a three-voice sound chip with tone, noise and a hardware envelope, turning 14-byte
 * register snapshots into PCM bytes. Snapshots enter a bounded queue through SetRegisters, or come
 * from the optional callback when the queue is empty. Generate reads one snapshot every player
 * period and simulates periodRatio chip steps per output sample, carrying any fractional step into
 * the next sample. The constructor builds the envelope curves and noise tables once, and SetOutput
 * rebuilds the step ratio and the volume table whenever the output format changes.
 */
using System;
using System.Collections.Generic;

namespace AYLib {
	class AyLib {
		// Maximum capacity of '_registersQueue', to avoid an out of memory risk.
		private const int REGISTERS_QUEUE_MAX_CAPACITY = 40;
		private const int HARDWARE_CURVES_CYCLE_LENGTH = 16;
		private const int HARDWARE_CURVES_NB_CYCLES = 4;
		private const int HARDWARE_CURVES_LENGTH = HARDWARE_CURVES_CYCLE_LENGTH * HARDWARE_CURVES_NB_CYCLES;
		/// <summary>
		/// Index 32 is the start of the third 16-step cycle, so once a curve passes index 63 its
		/// last two cycles repeat forever.
		/// </summary>
		private const int HARDWARE_CURVES_LOOP_TO = HARDWARE_CURVES_CYCLE_LENGTH * HARDWARE_CURVES_NB_CYCLES / 2;
		private const int NB_NOISE_VALUES = 32;
		private const int NB_PSG_REGISTERS = 14;
		private const double OUTPUT_VOLUME_RATE_STEREO_CHANNEL_AC = 0.687;
		private const double OUTPUT_VOLUME_RATE_STEREO_CHANNEL_B = 0.313;
		private const double OUTPUT_VOLUME_RATE_STEREO_CHANNEL_DIFFERENCE = 0.4556040756914119; // (OUTPUT_VOLUME_RATE_STEREO_CHANNEL_AC - OUTPUT_VOLUME_RATE_STEREO_CHANNEL_B) / (OUTPUT_VOLUME_RATE_STEREO_CHANNEL_AC + OUTPUT_VOLUME_RATE_STEREO_CHANNEL_B)

		/// <summary>
		/// Generate calls this when a player tick finds the queue empty and passes the result to
		/// SetRegisters, so it must return at least 14 bytes.
		/// </summary>
		public delegate byte[] RegistersRequest();
		
		public int ChipFrequency { get; private set; }
		public int OutputFrequency { get; private set; }
		public int BitRate { get; private set; }
		public int NbChannels { get; private set; }
		public int PlayerFrequency { get; private set; }

		// ========================================================================

		private bool isMixerSoundAOpen;
		private bool isMixerSoundBOpen;
		private bool isMixerSoundCOpen;
		private bool isMixerNoiseAOpen;
		private bool isMixerNoiseBOpen;
		private bool isMixerNoiseCOpen;
		private bool isMixerNoiseOnAnyChannel;
		private bool isHardwareEnvelopeUsedOnA;
		private bool isHardwareEnvelopeUsedOnB;
		private bool isHardwareEnvelopeUsedOnC;
		/// <summary>
		/// Output samples between register reads, minus one; at 44100 Hz output and 50 Hz player
		/// rate it is 881, so registers are read every 882 samples.
		/// </summary>
		private int playerPeriod;
		private int periodCounterA;
		private int periodCounterB;
		private int periodCounterC;
		private int hardwarePeriodCounter; // en quart de periode
		private int hardwareCurveCounter; // position dans la courbe d'enveloppe materielle
		private int noisePeriod;
		private int noisePeriodCounter;
		private int[] volumes;
		private int[][] hardwareCurves;
		/// <summary>
		/// Indexed first by the 5-bit Noise value, then by 4 random bits, giving a level 0..15 that
		/// caps every channel whose noise is enabled.
		/// </summary>
		private int[][] noiseConverter;
		private Queue<byte[]> registersQueue;
		private RegistersRequest registersRequest;

		/// <summary>
		/// Chip steps simulated per output sample; e.g. a 1,000,000 Hz chip at 44100 Hz output
		/// gives 1e6/44100/8 ≈ 2.834.
		/// </summary>
		private double periodRatio = 1;
		private int playerPeriodCounter = 0;
		private bool soundStateA = true;
		private bool soundStateB = true;
		private bool soundStateC = true;
		private int randomSeed = 0x12345678;
		private int volumeNoise = 0;
		private double stepCounter = 0;
		/// <summary>
		/// State carried between samples: the weight of a chip step that straddled a sample
		/// boundary, plus the step budget left for the next sample.
		/// </summary>
		private double nextStepCounter = 0;
		private int nextOutputVolumeASum = -1;
		private int nextOutputVolumeBSum = -1;
		private int nextOutputVolumeCSum = -1;
		private bool isNextOutputVolumeSum = false;

		/// <summary>
		/// The 16 linear levels for volume indices 0..15, scaled into the volumes table by
		/// GenerateVolumes.
		/// </summary>
		private int[] volumesBase = { 0, 231, 695, 1158, 2084, 2779, 4168, 6716, 8105, 13200, 18294, 24315, 32189, 40757, 52799, 65535 };
		private int[] noiseTable1 = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
		private int[] noiseTable2 = { 0, 0, 2, 2, 4, 4, 6, 6, 8, 8, 10, 10, 12, 12, 14, 15 };
		private int[] noiseTable3 = { 0, 0, 0, 0, 7, 7, 7, 8, 8, 8, 9, 9, 9, 15, 15, 15 };
		private int[] noiseTable4 = { 0, 0, 0, 0, 0, 8, 8, 8, 8, 8, 8, 15, 15, 15, 15, 15 };
		private int[] noiseTableLast = { 0, 0, 0, 0, 0, 0, 8, 8, 8, 8, 15, 15, 15, 15, 15, 15 };

		public int PeriodA { get; private set; }
		public int PeriodB { get; private set; }
		public int PeriodC { get; private set; }
		public int Noise { get; private set; }
		public int Mixer { get; private set; }
		public int VolumeA { get; private set; }
		public int VolumeB { get; private set; }
		public int VolumeC { get; private set; }
		public int HardwarePeriod { get; private set; } // ValueHardwarePeriod << 1
		public int HardwareEnveloppe { get; private set; }

		public AyLib(int chipFrequency, int outputFrequency, int playerFrequency, int bitRate, int nbChannels, RegistersRequest callBack) {
			if (callBack != null) {
				registersRequest = callBack;
			}

			SetOutput(chipFrequency, outputFrequency, playerFrequency, bitRate, nbChannels);

			GenerateHardwareCurves();

			registersQueue = new Queue<byte[]>(REGISTERS_QUEUE_MAX_CAPACITY);
			noiseConverter = new int[NB_NOISE_VALUES][];
			// Noise values 0 and 1 share the identity table, so the random nibble is used as is;
			// larger values map to coarser tables, and 5..31 all use the last one.
			noiseConverter[0] = noiseTable1;
			noiseConverter[1] = noiseTable1;
			noiseConverter[2] = noiseTable2;
			noiseConverter[3] = noiseTable3;
			noiseConverter[4] = noiseTable4;
			for(int i = 5;i < NB_NOISE_VALUES;i ++) {
				noiseConverter[i] = noiseTableLast;
			}
		}

		/// <summary>
		/// Does nothing when all five values equal the current ones; bad bit rate or channel counts
		/// throw before any property changes.
		/// </summary>
		public void SetOutput(int chipFrequency, int outputFrequency, int playerFrequency, int bitRate, int nbChannels) {
			// Si nouveaux paramètres différents des précédents
			if (chipFrequency != ChipFrequency || outputFrequency != OutputFrequency
				|| bitRate != BitRate || nbChannels != NbChannels
				|| playerFrequency != PlayerFrequency) {

				if (bitRate != 8 && bitRate != 16)
					throw new Exception("Bit rate can only be 8 or 16.");
				if (nbChannels < 1 || nbChannels > 2)
					throw new Exception("Only mono (1) or stereo (2) values are accepted.");

				NbChannels = nbChannels;
				ChipFrequency = chipFrequency;
				OutputFrequency = outputFrequency;
				PlayerFrequency = playerFrequency;
				BitRate = bitRate;
				periodRatio = (double)ChipFrequency / OutputFrequency / 8.0;
				// Resets the step budget so the next sample starts cleanly with the new ratio.
				stepCounter = periodRatio;

				// Clamped to at least 1, so registers are never read more often than every second
				// sample.
				playerPeriod = outputFrequency / playerFrequency - 1;
				if (playerPeriod < 1)
					playerPeriod = 1;

				// The volume table is divided by periodRatio and sized from BitRate and NbChannels.
				GenerateVolumes();
			}
		}

		public void SetRegisters(byte[] regs) {
			if (regs.Length < NB_PSG_REGISTERS)
				throw new Exception("Registers array must be at least 14 bytes.");
			// The check runs before the enqueue, so the queue can hold 41 snapshots before the
			// next call empties it.
			if (registersQueue.Count > REGISTERS_QUEUE_MAX_CAPACITY)
				registersQueue.Clear();

			// Only the first 14 bytes are copied into a new array, so the caller can reuse or
			// change its own array afterwards.
			byte[] newRegs = new byte[NB_PSG_REGISTERS];
			for (int i = 0, iL = newRegs.Length;i != iL;i ++)
				newRegs[i] = regs[i];
			registersQueue.Enqueue(newRegs);
		}

		private void ReadRegistersInQueue() {
			byte[] value = registersQueue.Dequeue();

			// 12-bit tone period from a low byte plus the low nibble of the next register; bytes
			// 0x34, 0x12 give 0x34 + 0x200 = 564.
			PeriodA = value[0] + ((value[1] & 0x0F) << 8);
			PeriodB = value[2] + ((value[3] & 0x0F) << 8);
			PeriodC = value[4] + ((value[5] & 0x0F) << 8);

			Noise = value[6] & 0x1F;
			noisePeriod = Noise << 1; // ValueNoise / freqPSG * (8 * psgBandPass)

			Mixer = value[7];
			// A cleared mixer bit enables that source, so 0x38 enables tone on all three channels
			// and noise on none.
			isMixerSoundAOpen = (Mixer & 0x01) == 0;
			isMixerSoundBOpen = (Mixer & 0x02) == 0;
			isMixerSoundCOpen = (Mixer & 0x04) == 0;
			isMixerNoiseAOpen = (Mixer & 0x08) == 0;
			isMixerNoiseBOpen = (Mixer & 0x10) == 0;
			isMixerNoiseCOpen = (Mixer & 0x20) == 0;
			isMixerNoiseOnAnyChannel = isMixerNoiseAOpen | isMixerNoiseBOpen | isMixerNoiseCOpen;

			// Bit 4 of each volume byte selects the hardware envelope; when it is set the low
			// nibble is ignored, because Generate takes the level from the curve.
			VolumeA = value[8] & 0x1F;
			VolumeB = value[9] & 0x1F;
			VolumeC = value[10] & 0x1F;
			HardwarePeriod = (value[11] + (value[12] << 8)) << 1; // 512 * valueHardwarePeriod / freqPSG * (8 * psgBandPass) / 64
			isHardwareEnvelopeUsedOnA = (VolumeA & 0x10) > 0;
			isHardwareEnvelopeUsedOnB = (VolumeB & 0x10) > 0;
			isHardwareEnvelopeUsedOnC = (VolumeC & 0x10) > 0;
			int value13 = value[13];
			// 255 leaves the running envelope alone; any other value selects the shape from its
			// low nibble and restarts the curve at its first value.
			if (value13 != 255) {
				HardwareEnveloppe = value13 & 0x0F;
				hardwarePeriodCounter = 0;
				hardwareCurveCounter = 0;
			}
		}

		public int GetNbQueuedRegisters() {
			return registersQueue.Count;
		}

		/// <summary>
		/// Setting the counter to playerPeriod makes the very next sample in Generate perform a
		/// register read, or call the callback because the queue is now empty.
		/// </summary>
		public void Prepare() {
			registersQueue.Clear();
			playerPeriodCounter = playerPeriod;
		}

		/// <summary>
		/// Peak amplitude is 127 or 32767; mono divides it by 3 so three channels summed still fit,
		/// and stereo scales it by the A/C share.
		/// </summary>
		private void GenerateVolumes() {
			int len = volumesBase.Length;
			volumes = new int[len];

			double defVolume = (BitRate == 8 ? 127.0 : 32767.0);
			if (NbChannels == 1) {
				defVolume /= 3;
			}
			else {
				defVolume *= OUTPUT_VOLUME_RATE_STEREO_CHANNEL_AC;
			}

			double divider = volumesBase[len - 1] / defVolume;
			for (int i = 0;i < len;i ++) {
				// Dividing by periodRatio offsets Generate summing about periodRatio steps per
				// sample; for 16-bit mono the divider is 6, so index 15 becomes 10922/2.834 ≈
				// 3853, summing back to about 10922.
				volumes[i] = (int)(volumesBase[i] / divider / periodRatio);
			}
		}

		/// <summary>
		/// Writes frames from bufferOffset up to the absolute index bufferSize; each frame is 1, 2
		/// or 4 bytes, depending on channels and bit rate.
		/// </summary>
		public void Generate(byte[] buffer, int bufferSize, int bufferOffset) {
			int bufferDataCounter = bufferOffset;
			int volA, volB, volC;
			while (bufferDataCounter < bufferSize) {
				//
				// Lire les registres en file d'attente
				//
				if (++playerPeriodCounter > playerPeriod) {
					if (registersQueue.Count > 0) {
						ReadRegistersInQueue();
						playerPeriodCounter = 0;
					}
					else if (registersRequest != null) {
						SetRegisters(registersRequest());
					}
				}

				// Génération des volumes A, B et C
				int outputVolumeASum;
				int outputVolumeBSum;
				int outputVolumeCSum;
				// Resumes with the leftover weight of the step cut at the end of the previous
				// sample, along with the reduced budget computed there.
				if (isNextOutputVolumeSum) {
					outputVolumeASum = nextOutputVolumeASum;
					outputVolumeBSum = nextOutputVolumeBSum;
					outputVolumeCSum = nextOutputVolumeCSum;
					stepCounter = nextStepCounter;

					isNextOutputVolumeSum = false;
				}
				else {
					outputVolumeASum = outputVolumeBSum = outputVolumeCSum = 0;
					stepCounter = periodRatio;
				}

				// Au moins une fois et dès qu'un demi-pas de chip PSG est passé
				while (stepCounter > 0) {
					//
					// Calcul des ondes (chacune se répétant à sa fréquence)
					//
					if (++periodCounterA >= PeriodA) {
						soundStateA = !soundStateA;
						periodCounterA = 0;
					}
					if (++periodCounterB >= PeriodB) {
						soundStateB = !soundStateB;
						periodCounterB = 0;
					}
					if (++periodCounterC >= PeriodC) {
						soundStateC = !soundStateC;
						periodCounterC = 0;
					}

					// The curve advances one index each HardwarePeriod steps and loops back to
					// index 32 after index 63.
					if (++hardwarePeriodCounter >= HardwarePeriod) {
						hardwarePeriodCounter = 0;
						if (++hardwareCurveCounter > HARDWARE_CURVES_LENGTH - 1) {
							hardwareCurveCounter = HARDWARE_CURVES_LOOP_TO;
						}
					}

					// With tone disabled the level passes through unchanged; with tone enabled it
					// is gated by the square wave.
					if (isHardwareEnvelopeUsedOnA) {
						if (isMixerSoundAOpen) volA = soundStateA ? hardwareCurves[HardwareEnveloppe][hardwareCurveCounter] : 0;
						else volA = hardwareCurves[HardwareEnveloppe][hardwareCurveCounter];
					}
					else {
						if (isMixerSoundAOpen) volA = soundStateA ? VolumeA : 0;
						else volA = VolumeA;
					}
					if (isHardwareEnvelopeUsedOnB) {
						if (isMixerSoundBOpen) volB = soundStateB ? hardwareCurves[HardwareEnveloppe][hardwareCurveCounter] : 0;
						else volB = hardwareCurves[HardwareEnveloppe][hardwareCurveCounter];
					}
					else {
						if (isMixerSoundBOpen) volB = soundStateB ? VolumeB : 0;
						else volB = VolumeB;
					}
					if (isHardwareEnvelopeUsedOnC) {
						if (isMixerSoundCOpen) volC = soundStateC ? hardwareCurves[HardwareEnveloppe][hardwareCurveCounter] : 0;
						else volC = hardwareCurves[HardwareEnveloppe][hardwareCurveCounter];
					}
					else {
						if (isMixerSoundCOpen) volC = soundStateC ? VolumeC : 0;
						else volC = VolumeC;
					}

					if (isMixerNoiseOnAnyChannel) {
						if (++noisePeriodCounter >= noisePeriod) {
							noisePeriodCounter = 0;
							// Shift-and-xor update that also mixes in channel A's running sum, so
							// the noise depends on the audio produced so far.
							randomSeed ^= ((randomSeed >> 7) ^ (randomSeed << 3)) + outputVolumeASum;
							volumeNoise = noiseConverter[Noise][randomSeed & 0x0F];
						}
						// Noise acts as a cap: the channel keeps the smaller of its own level and
						// the noise level.
						if (isMixerNoiseAOpen) volA = volumeNoise > volA ? volA : volumeNoise;
						if (isMixerNoiseBOpen) volB = volumeNoise > volB ? volB : volumeNoise;
						if (isMixerNoiseCOpen) volC = volumeNoise > volC ? volC : volumeNoise;
					}

					// Levels are 0..15 here, since both envelope curves and masked volumes stay in
					// that range.
					int volAConvert = volumes[volA];
					int volBConvert = volumes[volB];
					int volCConvert = volumes[volC];

					// A full step adds its whole weight; a partial step adds its fraction here and
					// saves the rest for the next sample.
					if (stepCounter >= 1) {
						outputVolumeASum += volAConvert;
						outputVolumeBSum += volBConvert;
						outputVolumeCSum += volCConvert;
						stepCounter--;
					}
					else {
						outputVolumeASum += (int)(volAConvert * stepCounter);
						outputVolumeBSum += (int)(volBConvert * stepCounter);
						outputVolumeCSum += (int)(volCConvert * stepCounter);

						// La partie non calculée dans le pas courant sera le début du prochain tour de boucle pris en compte par le prochain appel de la fonction Generate
						double temp = 1.0 - stepCounter;
						// The next sample's budget already contains the carried fraction, so it is
						// reduced by that amount.
						nextStepCounter = periodRatio - temp;
						nextOutputVolumeASum = (int)(volAConvert * temp);
						nextOutputVolumeBSum = (int)(volBConvert * temp);
						nextOutputVolumeCSum = (int)(volCConvert * temp);
						isNextOutputVolumeSum = true;

						stepCounter = 0;
					}
				}

				// Fixer les valeurs de sortie dans le tampon
				if (NbChannels == 2) {
					// Channel A goes left and C goes right, and B is scaled by the shared factor
					// and added to both sides.
					int leftValue = (int)(outputVolumeASum + OUTPUT_VOLUME_RATE_STEREO_CHANNEL_DIFFERENCE * outputVolumeBSum);
					int rightValue = (int)(OUTPUT_VOLUME_RATE_STEREO_CHANNEL_DIFFERENCE * outputVolumeBSum + outputVolumeCSum);
					if (BitRate == 16) {
						// Low byte first, then high byte; 8-bit output adds 128 to the low byte
						// instead.
						buffer[bufferDataCounter++] = (byte)(leftValue & 0xFF);
						buffer[bufferDataCounter++] = (byte)(leftValue / 256);
						buffer[bufferDataCounter++] = (byte)(rightValue & 0xFF);
						buffer[bufferDataCounter++] = (byte)(rightValue / 256);
					}
					else {
						buffer[bufferDataCounter++] = (byte)((leftValue & 0xFF) + 128);
						buffer[bufferDataCounter++] = (byte)((rightValue & 0xFF) + 128);
					}
				}
				else {
					int outputVolume = outputVolumeASum + outputVolumeBSum + outputVolumeCSum;
					if (BitRate == 16) {
						buffer[bufferDataCounter++] = (byte)(outputVolume & 0xFF);
						buffer[bufferDataCounter++] = (byte)(outputVolume / 256);
					}
					else {
						buffer[bufferDataCounter++] = (byte)((outputVolume & 0xFF) + 128);
					}
				}
			}
		}

		// generate the 16 hardware envelope curves
		private void GenerateHardwareCurves() {
			bool isHold;				// hold = 1
			bool isAlternate;				// alternate = 1
			bool isAttack, isContinue;
			int nowCycle;				// position within the envelope cycle
			int outCounter;				// counts up for each value written
			int outDir;					// direction of value change -1, 0, 1
			int outValue;				// PSG output value (current)

			if (hardwareCurves == null) {
				hardwareCurves = new int[HARDWARE_CURVES_CYCLE_LENGTH][];
				for (int i = 0;i < HARDWARE_CURVES_CYCLE_LENGTH;i ++) {
					int[] vals = new int[HARDWARE_CURVES_LENGTH];
					isHold = (i & 1) != 0;
					isAlternate = (i & 2) != 0;
					isAttack = (i & 4) != 0;
					isContinue = (i & 8) != 0;
					outCounter = 0;
					outDir = 1;
					outValue = 0;
					for (nowCycle = 0;nowCycle != HARDWARE_CURVES_NB_CYCLES;nowCycle ++) {
						// Only an active curve restarts a ramp: attack starts at 0 rising,
						// otherwise at 15 falling.
						if (outDir != 0) {
							if (isAttack) {
								outValue = 0;
								outDir = 1;
							}
							else {
								outValue = 15;
								outDir = -1;
							}
						}
						int j;
						for (j = 0;j != HARDWARE_CURVES_CYCLE_LENGTH;j ++) { // one cycle - 16 steps
							vals[outCounter++] = outValue;
							outValue += outDir;
							// The clamp holds the value at the end of the ramp; a rise writes
							// 0..15 and then stays at 15.
							if (outValue < 0) {
								outValue = 0;
							}
							else if (outValue > 15) {
								outValue = 15;
							}
						}

						if (outDir != 0) {
							// Without continue, the curve drops to 0 and stays there for the rest
							// of the 64 values.
							if (!isContinue) {
								outValue = 0;
								outDir = 0;
							}
							else { // env continues
								// Hold freezes the value, and alternate then flips it from 0 to 15
								// or from 15 to 0; without hold, alternate reverses the next
								// cycle's direction.
								if (isHold) {
									outDir = 0;
									if (isAlternate) {
										outValue ^= 15;
									}
								}
								else {
									if (isAlternate) {
										isAttack = !isAttack;  //toggle attack
									}
								}
							}
						}
					}

					hardwareCurves[i] = vals;
				}
			}
		}
	}
}
