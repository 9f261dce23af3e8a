// Stand-in for the few UniRx members that the packages ReactiveProperty and System.Reactive lack;
// the rest of the scripts' UniRx calls are served by those packages through global usings.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Reactive.Bindings;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx {
    public class FloatReactiveProperty : ReactiveProperty<float> { }

    public static class UnityExtensions {
        /// <summary>
        /// Disposes the subscription when the component's GameObject is destroyed.
        /// </summary>
        public static void AddTo(this IDisposable disposable, Component component) =>
            (component.GetComponent<ObservableDestroyTrigger>() ?? component.gameObject.AddComponent<ObservableDestroyTrigger>())
                .Disposables.Add(disposable);

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) =>
            Observable.FromEvent<float>(h => slider.onValueChanged += h, h => slider.onValueChanged -= h);
    }
}

namespace UniRx.Triggers {
    public class ObservableDestroyTrigger : MonoBehaviour {
        internal readonly List<IDisposable> Disposables = new List<IDisposable>();

        void OnDestroy() => Disposables.ForEach(d => d.Dispose());
    }
}
