/*
 * Keeps a per-camera table of settings and readings, keyed by MAC address, up to date as Redux
 * actions arrive. The entry point first marks every tracked field of every camera as unchanged,
 * then sends the action by its type to one handler, which edits just the camera that action names.
 * Each handler changes the shared table in place and wraps that same dictionary in a new
 * InformationState. The ChangeType.ValueChanged flags therefore show only what the latest action
 * touched. Connection loss, a failed fetch or leaving standby reset a camera's entry to defaults.
 */
using System.Linq;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;
using System.Collections.Generic;
using WebCamDriver.Models.Middlewares;
using System.Collections.Immutable;
using NLog;

namespace WebCamDriver.Models.Reducers
{
    /// <summary>
    /// Holds no state of its own; all data lives in the InformationState passed in, so the single
    /// Instance can serve every dispatch.
    /// </summary>
    public class InformationReducer
    {
        /// <summary>
        /// Private, so Instance is the only way to reach the reducer.
        /// </summary>
        private InformationReducer()
        {
        }

        public static InformationReducer Instance { get; } = new InformationReducer();


        /// <summary>
        /// Returns the state for the store after this action. The result shares its
        /// CameraInformationTable with the input, because handlers mutate that dictionary rather
        /// than copying it. An action with no matching arm still comes back with every change flag
        /// cleared, so listeners see that nothing changed.
        /// </summary>
        public InformationState ReduceInformationState(InformationState current, IAction action)
        {
            // Flags are cleared before the handler runs, so a field set to ValueChanged below is
            // known to come from this action alone. Reversing the order would erase the handler's
            // marks.
            InformationState changedCurrent = this.ChangeStateToUnchanged(current);
            // The switch expression takes the first arm whose type matches. An action that fits
            // more than one listed type, for example through an interface, reaches only the
            // earlier handler.
            return action switch
            {
                CameraListRestoredAction cameraListRestoredAction => this.AddInformations(changedCurrent, cameraListRestoredAction.RestoredVideo),
                IStopInformationRequestAction stopInformationRequestAction => this.DeleteInformation(changedCurrent, stopInformationRequestAction.MacAddress, stopInformationRequestAction.IsMultipleMacAddress),
                AbstractItemsUpdatedAction absItemsUpdatedAction => this.ApplyAbstractItemsUpdatedAction(changedCurrent, absItemsUpdatedAction),
                StandbyUpdatedAction standbyUpdatedAction => this.ReduceStandbyState(changedCurrent, standbyUpdatedAction),
                InformationFetchedAction informationFetchedAction => this.ApplyInformationFetchedAction(changedCurrent, informationFetchedAction),
                FailedFetchInformtionAction failedFetchInformationAction => this.InitializeDisconnectedCameraInformation(changedCurrent, failedFetchInformationAction),
                ExposureShutterSpeedUpdatedAction shutterSpeedUpdatedAction => this.ReduceExposure(changedCurrent, shutterSpeedUpdatedAction),
                IStreamUpdatedAction streamUpdatedAction => this.ReduceStream(changedCurrent, streamUpdatedAction),
                ShootingModeUpdatedAction shootingModeUpdatedAction => this.ReduceCurrentShootingMode(changedCurrent, shootingModeUpdatedAction),
                CameraAddedAction cameraAddedAction => this.AddInformation(changedCurrent, cameraAddedAction.MacAddress),
                PhotometryUpdatedAction photometryUpdatedAction => this.ReducePhotometryState(changedCurrent, photometryUpdatedAction),
                WhiteBalanceUpdatedAction whiteBalanceUpdatedAction => this.ReduceWhiteBalanceMode(changedCurrent, whiteBalanceUpdatedAction),
                IrisUpdatedAction irisUpdatedAction => this.ReduceIris(changedCurrent, irisUpdatedAction),
                GainUpdatedAction gainUpdatedAction => this.ReduceGain(changedCurrent, gainUpdatedAction),
                ExposureCompensationUpdatedAction exposureCompensationUpdatedAction => this.ReduceExposureCompensation(changedCurrent, exposureCompensationUpdatedAction),
                ClearScanMinUpdatedAction clearScanMinUpdatedAction => this.ReduceClearScanMin(changedCurrent, clearScanMinUpdatedAction),
                ExposureInfraredModeUpdatedAction exposureInfraredModeUpdatedAction => this.ReduceExposureInfraredMode(changedCurrent, exposureInfraredModeUpdatedAction),
                _ => changedCurrent
            };
        }

        /// <summary>
        /// Returns the same InformationState instance after mutating its entries in place.
        /// </summary>
        private InformationState ChangeStateToUnchanged(InformationState current)
        {
            // Every DetectChanged-wrapped field is replaced by its Unchanged() result, so one
            // dispatch's ValueChanged marks do not carry into the next. A field added to
            // CameraInformation needs a line here as well, or it would keep reporting its last
            // change.
            foreach (CameraInformation info in current.CameraInformationTable.Values)
            {
                info.Pan = info.Pan.Unchanged();
                info.Tilt = info.Tilt.Unchanged();
                info.Zoom = info.Zoom.Unchanged();
                info.Standby = info.Standby.Unchanged();
                info.StreamList = info.StreamList.Unchanged();
                info.Exposure = info.Exposure.Unchanged();
                info.WhiteBalance = info.WhiteBalance.Unchanged();
                info.CurrentShootingMode = info.CurrentShootingMode.Unchanged();
                info.CurrentPhotometry = info.CurrentPhotometry.Unchanged();
                info.Iris = info.Iris.Unchanged();
                info.Gain = info.Gain.Unchanged();
                info.ExposureCompensation = info.ExposureCompensation.Unchanged();
                info.ClearScanMin = info.ClearScanMin.Unchanged();
                info.InfraredMode = info.InfraredMode.Unchanged();
                // Raw readings whose ChangeType is Initial are left as they are; only the rest are
                // reset. ToList takes a snapshot first, so the dictionary is not written while it
                // is being enumerated.
                foreach (var raw in info.RawValues.Where(r => r.Value.ChangeType != ChangeType.Initial).ToList())
                {
                    info.RawValues[raw.Key] = raw.Value.Unchanged();
                }
            }

            return current;
        }

        /// <summary>
        /// Puts every field of one camera back to its default value, each marked ValueChanged so
        /// listeners redraw it. It mutates and returns the same CameraInformation object.
        /// </summary>
        private CameraInformation InitializeCameraInformation(CameraInformation current)
        {
            current.Pan = current.Pan.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            // A new, empty dictionary replaces RawValues, so every raw reading from earlier
            // fetches is dropped, not just flagged.
            current.RawValues = new Dictionary<string, DetectChanged<string>>();
            current.Standby
                = current.Standby.Changed(Standby.Status.Unconnected, ChangeType.ValueChanged);
            current.Tilt = current.Tilt.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            current.Zoom = current.Zoom.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            current.StreamList
                = current.StreamList.Changed(new VideoStreamList(), ChangeType.ValueChanged);
            current.Exposure = current.Exposure.Changed(new Exposure(), ChangeType.ValueChanged);
            current.WhiteBalance
                = current.WhiteBalance.Changed(new WhiteBalance(), ChangeType.ValueChanged);
            current.CurrentShootingMode
                = current.CurrentShootingMode.Changed(ShootingMode.UnSelect, ChangeType.ValueChanged);
            current.CurrentPhotometry
                = current.CurrentPhotometry.Changed(Photometry.Center, ChangeType.ValueChanged);
            current.Iris = current.Iris.Changed(new Iris(), ChangeType.ValueChanged);
            current.Gain = current.Gain.Changed(new Gain(), ChangeType.ValueChanged);
            current.ExposureCompensation
                = current.ExposureCompensation.Changed(new ExposureCompensation(), ChangeType.ValueChanged);
            current.ClearScanMin
                = current.ClearScanMin.Changed(string.Empty, ChangeType.ValueChanged);
            current.InfraredMode
                = current.InfraredMode.Changed(InfraredState.Off, ChangeType.ValueChanged);
            return current;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the MAC address is already in the table and
        /// ArgumentNullException when it is null. A camera-added action must name a camera that is
        /// not yet tracked.
        /// </summary>
        private InformationState AddInformation(InformationState current, string macAddress)
        {
            current.CameraInformationTable.Add(macAddress, new CameraInformation());
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Adds an empty entry for each restored camera that is not already tracked; existing
        /// entries and their readings stay as they are. Two restored items with the same MAC
        /// address yield one entry, because the second finds the first already added.
        /// </summary>
        private InformationState AddInformations(InformationState current, List<RestoredVideo> restoredVideos)
        {
            foreach (RestoredVideo restoredVideo in restoredVideos)
            {
                // Any over the pairs scans linearly but gives the same answer as ContainsKey on
                // the key.
                if (!current.CameraInformationTable.Any(c => c.Key == restoredVideo.MacAddress))
                {
                    current.CameraInformationTable.Add(restoredVideo.MacAddress, new CameraInformation());
                }
            }
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Merges a partial shutter update. Each null property on the action keeps the stored
        /// value. For example, Mode set with everything else null changes only
        /// CurrentShutterSpeedMode and leaves both lists and the value as they were.
        /// </summary>
        private InformationState ReduceExposure(InformationState current, ExposureShutterSpeedUpdatedAction action)
        {
            // Actions for a MAC address that is not in the table are ignored and the table is
            // returned as is.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                Exposure exposure = state.Exposure.Entity;
                exposure.CurrentShutterSpeedMode = action.Mode ?? exposure.CurrentShutterSpeedMode;
                exposure.ShutterSpeedModeList = action.ModeList ?? exposure.ShutterSpeedModeList;
                exposure.ShutterSpeedValue = action.ShutterSpeedCurrentValue ?? exposure.ShutterSpeedValue;
                exposure.ShutterSpeedList = action.ShutterSpeedValueList ?? exposure.ShutterSpeedList;
                // Changed is called even when every action property was null, so Exposure reads as
                // changed for this dispatch whatever the payload.
                state.Exposure = state.Exposure.Changed(exposure, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }
        /// <summary>
        /// Same merge rule as ReduceExposure. Each null on the action keeps the stored iris mode,
        /// mode list, value or value list, and Iris is then always marked ValueChanged.
        /// </summary>
        private InformationState ReduceIris(InformationState current, IrisUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                Iris iris = state.Iris.Entity;
                iris.CurrentIrisMode = action.Mode ?? iris.CurrentIrisMode;
                iris.IrisModeList = action.ModeList ?? iris.IrisModeList;
                iris.IrisValue = action.IrisValue ?? iris.IrisValue;
                iris.IrisList = action.IrisValueList ?? iris.IrisList;
                state.Iris = state.Iris.Changed(iris, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Merges gain value, min, max, mode and mode list one by one. For example, an action
        /// carrying only GainMaxValue raises the stored maximum and leaves the current value alone,
        /// even if that value now lies above the new max.
        /// </summary>
        private InformationState ReduceGain(InformationState current, GainUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                Gain gain = state.Gain.Entity;
                gain.GainValue = action.GainValue ?? gain.GainValue;
                gain.GainMinValue = action.GainMinValue ?? gain.GainMinValue;
                gain.GainMaxValue = action.GainMaxValue ?? gain.GainMaxValue;
                gain.CurrentGainMode = action.GainMode ?? gain.CurrentGainMode;
                gain.GainModeList = action.GainModeList ?? gain.GainModeList;
                state.Gain = state.Gain.Changed(gain, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }
        /// <summary>
        /// Current, Min and Max merge independently: a null keeps the earlier bound or value, so
        /// one action may update a single bound.
        /// </summary>
        private InformationState ReduceExposureCompensation(InformationState current, ExposureCompensationUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                ExposureCompensation exposureCompensation = state.ExposureCompensation.Entity;
                exposureCompensation.ExposureCompensationCurrentValue = action.Current ?? exposureCompensation.ExposureCompensationCurrentValue;
                exposureCompensation.ExposureCompensationMinValue = action.Min ?? exposureCompensation.ExposureCompensationMinValue;
                exposureCompensation.ExposureCompensationMaxValue = action.Max ?? exposureCompensation.ExposureCompensationMaxValue;
                state.ExposureCompensation = state.ExposureCompensation.Changed(exposureCompensation, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }


        /// <summary>
        /// White balance mode, colour temperature and the list of allowed temperatures each fall
        /// back to the stored value when the action leaves them null.
        /// </summary>
        private InformationState ReduceWhiteBalanceMode(InformationState current, WhiteBalanceUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                WhiteBalance whiteBalance = state.WhiteBalance.Entity;
                whiteBalance.WhiteBalanceMode = action.WhiteBalanceMode ?? whiteBalance.WhiteBalanceMode;
                whiteBalance.ColorTemperatureValue = action.ColorTemperatureValue ?? whiteBalance.ColorTemperatureValue;
                whiteBalance.ColorTemperatureValueList = action.ColorTemperatureList ?? whiteBalance.ColorTemperatureValueList;
                state.WhiteBalance = state.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Applies one of several stream update kinds to the camera's stream list. Whole-list
        /// updates replace StreamCount or Stream. Per-stream updates change matching streams only.
        /// </summary>
        private InformationState ReduceStream(InformationState current, IStreamUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                VideoStreamList streamList = state.StreamList.Entity;
                switch (action)
                {
                    // A null Count keeps the stored count; nothing here makes StreamCount agree
                    // with the number of entries in Stream.
                    case StreamCountUpdatedAction streamCountUpdatedAction:
                        streamList.StreamCount = streamCountUpdatedAction.Count ?? streamList.StreamCount;
                        break;
                    case StreamUpdatedAction streamUpdatedAction:
                        // Replaces the whole Stream collection, so streams missing from the new
                        // value are gone and any type, size or frame rate set earlier on them is
                        // lost.
                        streamList.Stream = streamUpdatedAction.Value ?? streamList.Stream;
                        break;
                    case StreamTypeUpdatedAction streamTypeUpdatedAction:
                        // Each stored stream looks up the action entry with the same StreamNumber.
                        // For example, stored streams 1 and 2 with an action holding only number 2
                        // change stream 2's type and keep stream 1's. Action entries whose number
                        // matches no stored stream are ignored.
                        foreach (VideoStream stream in streamList.Stream)
                        {
                            stream.StreamType = streamTypeUpdatedAction.Value.FirstOrDefault(v => v.StreamNumber == stream.StreamNumber)?.StreamType ?? stream.StreamType;
                        }
                        break;
                    case StreamSizeUpdatedAction streamSizeUpdatedAction:
                        // Same StreamNumber match as the type case, applied to StreamSize.
                        // Unmatched streams keep their size.
                        foreach (VideoStream stream in streamList.Stream)
                        {
                            stream.StreamSize = streamSizeUpdatedAction.Value.FirstOrDefault(v => v.StreamNumber == stream.StreamNumber)?.StreamSize ?? stream.StreamSize;
                        }
                        break;
                    case StreamFrateUpdatedAction streamFrateUpdatedAction:
                        // Same StreamNumber match, applied to StreamFrate.
                        foreach (VideoStream stream in streamList.Stream)
                        {
                            stream.StreamFrate = streamFrateUpdatedAction.Value.FirstOrDefault(v => v.StreamNumber == stream.StreamNumber)?.StreamFrate ?? stream.StreamFrate;
                        }
                        break;
                    // Another IStreamUpdatedAction type changes nothing in the list, but the line
                    // below still marks StreamList as changed.
                    default:
                        break;
                }
                state.StreamList = state.StreamList.Changed(streamList, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// The mode from the action is stored as it is, with no fallback to the old value, unlike
        /// the merging handlers above.
        /// </summary>
        private InformationState ReduceCurrentShootingMode(InformationState current, ShootingModeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                state.CurrentShootingMode = state.CurrentShootingMode.Changed(action.Mode, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// The photometry value from the action replaces the stored one directly.
        /// </summary>
        private InformationState ReducePhotometryState(InformationState current, PhotometryUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                state.CurrentPhotometry = state.CurrentPhotometry.Changed(action.Photometry, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }


        /// <summary>
        /// A null Value keeps the stored string. Any non-null string, including an empty one,
        /// replaces it.
        /// </summary>
        private InformationState ReduceClearScanMin(InformationState current , ClearScanMinUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];

                string valueC = state.ClearScanMin.Entity;
                valueC = action.Value ?? valueC;

                state.ClearScanMin = state.ClearScanMin.Changed(valueC, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// The infrared state from the action is stored directly, with no fallback to the previous
        /// mode.
        /// </summary>
        private InformationState ReduceExposureInfraredMode(InformationState current, ExposureInfraredModeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];
                state.InfraredMode = state.InfraredMode.Changed(action.InfraredMode, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Drops a camera's entry when a stop request names a single MAC address. Removing an
        /// absent key has no effect and does not throw.
        /// </summary>
        private InformationState DeleteInformation(InformationState current, string macAddress, bool isMultipleMacAddress)
        {
            // Requests flagged as covering several MAC addresses leave the table as it is; only
            // the flag is checked, not the address.
            if (isMultipleMacAddress)
            {
                return new InformationState
                {
                    CameraInformationTable = current.CameraInformationTable
                };
            }
            current.CameraInformationTable.Remove(macAddress);
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Converts pan, tilt and zoom items from string to int and stores each as its axis's Min,
        /// Max or Value. For example, items MinimumPanKey "-170" and PanKey "10" set Pan.Min to
        /// -170 and Pan.Value to 10, leave Pan.Max alone, and mark Pan changed once per item.
        /// </summary>
        private InformationState ApplyAbstractItemsUpdatedAction(InformationState current, AbstractItemsUpdatedAction action)
        {
            // Items for a camera that is not in the table (removed meanwhile) are ignored, as in the
            // other handlers. Each item value must be an integer string, since int.Parse throws on
            // anything else.
            if (!current.CameraInformationTable.TryGetValue(action.MacAddress, out CameraInformation info))
            {
                // Returns the input instance itself, not a new wrapper as the other handlers do.
                // Callers that compare state references see this case as no change.
                return current;
            }
            foreach (KeyValuePair<AbstractItem, string> item in action.Items)
            {
                switch (item.Key)
                {
                    // Each key edits one bound or value of one axis. Several items for the same
                    // axis build on each other, because every case reads the entity just stored.
                    case AbstractItem.MinimumPanKey:
                        RangeLimitedInt minpan = info.Pan.Entity;
                        minpan.Min = int.Parse(item.Value);
                        info.Pan = info.Pan.Changed(minpan, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.MaximumPanKey:
                        RangeLimitedInt maxpan = info.Pan.Entity;
                        maxpan.Max = int.Parse(item.Value);
                        info.Pan = info.Pan.Changed(maxpan, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.PanKey:
                        RangeLimitedInt pan = info.Pan.Entity;
                        pan.Value = int.Parse(item.Value);
                        info.Pan = info.Pan.Changed(pan, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.MinimumTiltKey:
                        RangeLimitedInt minTilt = info.Tilt.Entity;
                        minTilt.Min = int.Parse(item.Value);
                        info.Tilt = info.Tilt.Changed(minTilt, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.MaximumTiltKey:
                        RangeLimitedInt maxTilt = info.Tilt.Entity;
                        maxTilt.Max = int.Parse(item.Value);
                        info.Tilt = info.Tilt.Changed(maxTilt, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.TiltKey:
                        RangeLimitedInt tilt = info.Tilt.Entity;
                        tilt.Value = int.Parse(item.Value);
                        info.Tilt = info.Tilt.Changed(tilt, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.MinimumZoomKey:
                        RangeLimitedInt minZoom = info.Zoom.Entity;
                        minZoom.Min = int.Parse(item.Value);
                        info.Zoom = info.Zoom.Changed(minZoom, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.MaximumZoomKey:
                        RangeLimitedInt maxZoom = info.Zoom.Entity;
                        maxZoom.Max = int.Parse(item.Value);
                        info.Zoom = info.Zoom.Changed(maxZoom, ChangeType.ValueChanged);
                        break;
                    case AbstractItem.ZoomKey:
                        RangeLimitedInt zoom = info.Zoom.Entity;
                        zoom.Value = int.Parse(item.Value);
                        info.Zoom = info.Zoom.Changed(zoom, ChangeType.ValueChanged);
                        break;

                    default:
                        // Keys other than the nine pan, tilt and zoom keys are skipped and mark
                        // nothing as changed.
                        continue;
                }
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Stores the camera's standby status. Any status other than Standby, such as Unconnected,
        /// first resets every field and clears the raw readings. Entering Standby keeps all other
        /// values and changes only the Standby field.
        /// </summary>
        private InformationState ReduceStandbyState(InformationState current, StandbyUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // A camera going into standby keeps its last known settings, while every other
                // status starts from defaults, so old readings are not shown as current.
                if (action.StandbyStatus != Standby.Status.Standby)
                {
                    current.CameraInformationTable[action.MacAddress]
                        = this.InitializeCameraInformation(current.CameraInformationTable[action.MacAddress]);
                }

                // Runs after the reset, so it replaces the Unconnected status written by
                // InitializeCameraInformation with the status from the action.
                current.CameraInformationTable[action.MacAddress].Standby
                    = current.CameraInformationTable[action.MacAddress].Standby
                        .Changed(action.StandbyStatus, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// A failed fetch resets the camera to defaults, which also sets Standby to Unconnected and
        /// clears its raw readings. The entry stays in the table, so later fetches can fill it
        /// again.
        /// </summary>
        private InformationState InitializeDisconnectedCameraInformation(InformationState current, FailedFetchInformtionAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                current.CameraInformationTable[action.MacAddress]
                    = this.InitializeCameraInformation(current.CameraInformationTable[action.MacAddress]);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Stores raw string readings from a fetch, each marked ValueChanged even if the text
        /// equals the stored one. Fetches for cameras that are not in the table are dropped.
        /// </summary>
        private InformationState ApplyInformationFetchedAction(InformationState current, InformationFetchedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation state = current.CameraInformationTable[action.MacAddress];

                foreach (KeyValuePair<string, string> item in action.Items)
                {
                    // Raw readings are upserted by key. Keys missing from this fetch keep their
                    // earlier value, marked Unchanged.
                    state.RawValues[item.Key] = new DetectChanged<string>
                    {
                        Entity = item.Value,
                        ChangeType = ChangeType.ValueChanged,
                    };
                }
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }
    }
}
