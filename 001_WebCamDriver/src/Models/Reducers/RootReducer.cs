/*
 * Root reducer that builds each new State by sending the action to the application reducer, the
 * information reducer, both or neither. For any reducer that is skipped, it reuses the old part of
 * the state. Two type lists decide the routing. They share sixteen action types, and those go to
 * the information reducer only.
 */
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;

namespace WebCamDriver.Models.Reducers
{
    public class RootReducer
    {
        private RootReducer()
        {

        }
        /// <summary>
        /// The private constructor and this static instance make a single shared reducer.
        /// </summary>
        public static RootReducer Instance { get; } = new RootReducer();

        public State ReduceState(State state, IAction action)
        {
            // Example: a CameraAddedAction gives false here and true below, so only the
            // information state is recomputed. A CameraDisconnectedAction gives false in both
            // checks, so the new State holds the same two parts as before.
            var applicationStateconfirm = ConfirmAppliStateActions(action);
            var infoStateconfirm = ConfirmInfoStateActions(action);

            // A new State object is returned on every call, even when both parts are reused, so a
            // reference comparison of whole states always sees a change.
            return new State()
            {
                ApplicationState = applicationStateconfirm ? ApplicationReducer.Instance.ReduceApplicationState(state.ApplicationState, action) : state.ApplicationState,
                InformationState = infoStateconfirm ? InformationReducer.Instance.ReduceInformationState(state.InformationState, action) : state.InformationState
            };
        }

        /// <summary>
        /// Returns false for the listed types, so every type not listed, including any new action
        /// type, reaches the application reducer. Matching uses "is", so subclasses and
        /// implementers of the listed interfaces are routed the same way.
        /// </summary>
        private bool ConfirmAppliStateActions(IAction action)
        {
            if (action is CameraDisconnectedAction ||
                action is AbstractItemsUpdatedAction ||
                action is StandbyUpdatedAction ||
                action is FailedFetchInformtionAction ||
                action is InformationFetchedAction ||
                action is CameraListRestoredAction ||
                action is ExposureShutterSpeedUpdatedAction ||
                action is IStreamUpdatedAction ||
                action is ShootingModeUpdatedAction ||
                action is CameraAddedAction ||
                action is PhotometryUpdatedAction ||
                action is IrisUpdatedAction ||
                action is GainUpdatedAction ||
                action is ExposureCompensationUpdatedAction ||
                action is WhiteBalanceUpdatedAction ||
                action is ClearScanMinUpdatedAction ||
                action is ExposureInfraredModeUpdatedAction)
                return false;

            return true;
        }

        /// <summary>
        /// Opt-in list: only the listed types reach the information reducer. It repeats the sixteen
        /// shared types above and adds IStopInformationRequestAction, so an action of only that
        /// type reaches both reducers, while CameraDisconnectedAction reaches neither.
        /// </summary>
        private bool ConfirmInfoStateActions(IAction action)
        {
            if (action is IStopInformationRequestAction ||
                action is AbstractItemsUpdatedAction ||
                action is StandbyUpdatedAction ||
                action is InformationFetchedAction ||
                action is FailedFetchInformtionAction ||
                action is CameraListRestoredAction ||
                action is ExposureShutterSpeedUpdatedAction ||
                action is IStreamUpdatedAction ||
                action is ShootingModeUpdatedAction ||
                action is CameraAddedAction ||
                action is PhotometryUpdatedAction ||
                action is IrisUpdatedAction ||
                action is GainUpdatedAction ||
                action is ExposureCompensationUpdatedAction ||
                action is WhiteBalanceUpdatedAction ||
                action is ClearScanMinUpdatedAction ||
                action is ExposureInfraredModeUpdatedAction)
                return true;
            else
                return false;
        }
    }

}
