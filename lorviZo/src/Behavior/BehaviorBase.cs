using System;
using Xamarin.Forms;

namespace lorviZo.Behavior
{
    /// <summary>
    ///     Provides a lazy implementation of the standard Behavior&lt;&gt; class. 
    ///     Particularly, this overrides the OnAttachedTo and OnDetachingFrom methods 
    ///     to help set the behavior BindingContext to be the same as the AssociatedObject
    ///     BindingContext. 
    /// 
    ///     Same could be achieved by binding the BindingContext property of the behavior,
    ///     but this helps simplify binding where necessary.
    /// </summary>
    /// <typeparam name="T">Element type to associate on.</typeparam>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        /// <summary>
        /// Set only between attach and detach; null otherwise.
        /// </summary>
        public T AssociatedObject { get; private set; }


        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            // A null context is not copied, so a context set earlier on the behavior stays.
            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;

            // Keeps the behavior's context in step with later changes on the element.
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            // Without removing the handler, the element would keep calling into a detached
            // behavior.
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Relies on AssociatedObject being set, which holds only while attached.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
