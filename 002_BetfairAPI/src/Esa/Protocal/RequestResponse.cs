/*
 * Pairs an outgoing request message with its id and a task that completes when the matching status
 * message arrives. A success status runs the optional OnSuccess callback before the task is
 * completed, and cancellation ends the task without a status.
 */
using System;
using System.Threading.Tasks;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Protocal
{
    public class RequestResponse
    {
        private readonly TaskCompletionSource<StatusMessage> _completionSource = new TaskCompletionSource<StatusMessage>();

        public RequestResponse(int id, RequestMessage request, Action<RequestResponse> onSuccess)
        {
            Id = id;
            Request = request;
            OnSuccess = onSuccess;
        }

        public void ProcesStatusMessage(StatusMessage statusMessage)
        {
            if (statusMessage.StatusCode == StatusMessage.StatusCodeEnum.SUCCESS && OnSuccess != null)
            {
                OnSuccess(this);
            }

            // TrySetResult keeps only the first outcome, so a later status, or one arriving after
            // cancellation, does not change the task.
            _completionSource.TrySetResult(statusMessage);
        }


        public readonly RequestMessage Request;

        /// <summary>
        /// Blocks until the task completes; reading it after cancellation throws.
        /// </summary>
        public StatusMessage Result => _completionSource.Task.Result;

        public int Id { get; private set; }

        public Action<RequestResponse> OnSuccess { get; set; }

        public Task<StatusMessage> Task { get { return _completionSource.Task; } }

        internal void Cancelled()
        {
            _completionSource.TrySetCanceled();
        }
    }
}
