/*
 * Wraps the Begin/End asynchronous methods of WebRequest as observables. The request starts only
 * when subscribed. Disposing the subscription before the request completes aborts it. Both public
 * extensions pass the request's own Begin and End pair to one shared helper.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UniRx
{

    public static class WebRequestExtensions
	{
        // WebRequestの遅延開始バージョン
		static IObservable<TResult> AbortableDeferredAsyncRequest<TResult>(Func<AsyncCallback, object, IAsyncResult> begin, Func<IAsyncResult, TResult> end, WebRequest request)
		{
			return Observable.Create<TResult>(observer =>
			{
				// Counter shared by the completion callback and disposal. It starts at -1, and
				// whichever side increments it first moves it to 0. If the end callback runs
				// first, a later dispose sees 1 and does not abort. If dispose comes first, it
				// sees 0 and aborts.
				var isCompleted = -1; // use for cancel at disposed...
				
				// when call BeginGetResponse, Abort() cause WebException(Status = RequestCanceled)
				// but this using only close connection.
				var subscription = Observable.FromAsyncPattern<TResult>(begin, ar =>
				{
					try
					{
						Interlocked.Increment(ref isCompleted);

						return end(ar);
					}
					catch (WebException ex)
					{
						// An abort causes a RequestCanceled WebException in the end call. It
						// becomes a default result instead of an error, and other WebExceptions
						// are rethrown.
						if (ex.Status == WebExceptionStatus.RequestCanceled)
						{
							return default(TResult);
						}

						throw;
					}
				})()
				.Subscribe(observer);

				return Disposable.Create(() =>
				{
					// Only reaching 0 here means the response has not arrived yet. A second
					// dispose moves the counter past 0, so Abort runs at most once.
					if (Interlocked.Increment(ref isCompleted) == 0)
					{
						subscription.Dispose();
						request.Abort();
					}
				});
			});
		}

        // WebResponse の 遅延取得
        public static IObservable<WebResponse> GetResponseAsObservable(this WebRequest request)
        {
			return AbortableDeferredAsyncRequest<WebResponse>(
				request.BeginGetResponse,
				request.EndGetResponse,
				request);
        }

        // Stream の　遅延取得
        public static IObservable<Stream> GetRequestStreamAsObservable(this WebRequest request)
        {
			return AbortableDeferredAsyncRequest(
				request.BeginGetRequestStream,
				request.EndGetRequestStream,
				request);
        }
    }
}
