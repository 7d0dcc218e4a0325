/*
 * Polls a callback once per coroutine step until the callback sets Success or the time limit runs
 * out, then reports the outcome through Success, Reason, ErrorMessage and Result. The caller must
 * drive Wait, for example by yielding it from a coroutine, or the callback never runs.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace RpcClient
{
    /// <summary>
    /// ディレイ後のリクエスト結果を取得する
    /// 例：var request = new RequestResult( r => Accessor.CheckNotification(accessToken), 10 * 1000 );
    /// </summary>
    public class RequestResult<T>
    {
        /// <summary> ディレイ監視用コルーチン </summary>
        public readonly IEnumerator Wait;
        /// <summary> 失敗の理由 </summary>
        public RequestStatus Reason;
        /// <summary> RpcError 発生時のエラーメッセージ </summary>
        public string ErrorMessage;
        /// <summary> リクエスト成功ならば True </summary>
        public bool Success;
        private T result;

        public RequestResult(Func<RequestResult<T>, T> callback, int millsecondsTimeout)
        {
            this.Success = false;
            this.Reason = RequestStatus.Proccessing;
            this.Wait = this.timeout(callback, millsecondsTimeout);
            this.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// As an iterator, this body starts only on the first MoveNext, so the stopwatch counts
        /// from then rather than from construction; with t = 10000, once 10000 ms pass without
        /// Success, ErrorMessage becomes "timeout(10000)".
        /// </summary>
        private IEnumerator timeout(Func<RequestResult<T>, T> callback, int t)
        {
            var stopWatch = Stopwatch.StartNew();
            while( stopWatch.ElapsedMilliseconds <= t )
            {
                this.result = callback( this );
                if( this.Success )
                {
                    this.Reason = RequestStatus.Success;
                    yield break;
                }

                yield return null;
            }

            this.Reason = RequestStatus.RequestTimeout;
            this.ErrorMessage = "timeout(" + t + ")";
        }

        /// <summary>
        /// リクエスト結果が成功ならば結果をかえす
        /// 失敗ならばInvalidOperationExceptionをなげる
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public T Result
        {
            get
            {
                if( this.Success )
                    return this.result;

                throw new InvalidOperationException( "RequestResult is fail. reason=" + this.Reason + ". but access Result property." );
            }
        }

        // デバッグ用に付けてよし
        public override string ToString()
        {
            // Before Wait has finished, this prints the initial Reason followed by an empty
            // message.
            return this.Success ? this.result.ToString() : this.Reason + this.ErrorMessage;
        }
    }
}
