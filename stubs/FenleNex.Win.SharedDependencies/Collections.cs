// Stand-in for the maker's FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses and
// Utilities.Json.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses
{
    /// <summary>ObservableCollection that raises its events on the context (UI thread) that created it.</summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                base.OnCollectionChanged(e);
            else
                _context.Send(_ => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                base.OnPropertyChanged(e);
            else
                _context.Send(_ => base.OnPropertyChanged(e), null);
        }
    }
}

namespace FenleNex.Win.SharedDependencies.Utilities.Json
{
    /// <summary>Writes null strings as "".</summary>
    public class NullToEmptyStringResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (property.PropertyType == typeof(string))
                property.ValueProvider = new NullToEmptyValueProvider(property.ValueProvider);
            return property;
        }

        private class NullToEmptyValueProvider : IValueProvider
        {
            private readonly IValueProvider _inner;

            public NullToEmptyValueProvider(IValueProvider inner) => _inner = inner;

            public object GetValue(object target) => _inner.GetValue(target) ?? string.Empty;

            public void SetValue(object target, object value) => _inner.SetValue(target, value);
        }
    }
}
