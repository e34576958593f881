namespace System {
    public static class Disposable {

        /// <summary>
        /// Wrap a disposable object in a using statement
        /// </summary>
        public static TResult Using<TDisposable, TResult>(Func<TDisposable> factory, Func<TDisposable, TResult> fn) where TDisposable : IDisposable {
            // fn must not keep the object beyond the call, since it is disposed as soon as fn
            // returns or throws.
            using (TDisposable disps = factory()) {
                return fn(disps);
            }
        }
    }
}
