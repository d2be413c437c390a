// Stand-in: the framework's data objects (settings and typed parameters with change events).
using System;
using System.Collections.Generic;
using Keysight.Ccl.Api;

namespace Keysight.SA.Data
{
    [Flags]
    public enum SaveRecallType { None = 0, State = 2, Persistent = 4, Preset = 16 }

    public interface ISetting
    {
        string Key { get; set; }
        SaveRecallType SaveRecallType { get; set; }
    }

    public interface IParameter : ISetting, IScpiFactoryObject
    {
        object BoxedValue { get; set; }
        void SetToDefault();
        event EventHandler ValueChanged;
        event EventHandler AfterValueChanged;
    }

    public abstract class Parameter<T> : IParameter
    {
        private T _value;

        public virtual T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
                AfterValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public T DefaultValue { get; set; }
        public string Key { get; set; }
        public SaveRecallType SaveRecallType { get; set; }
        public bool Enabled { get; set; } = true;
        public string DisplayName { get; set; }

        public object BoxedValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }

        public void SetToDefault() { Value = DefaultValue; }

        public event EventHandler ValueChanged;
        public event EventHandler AfterValueChanged;
    }

    public interface IBooleanParameter : IParameter
    {
        bool Value { get; set; }
        bool DefaultValue { get; set; }
    }

    public class BooleanParameter : Parameter<bool>, IBooleanParameter { }

    public interface IIntParameter : IParameter
    {
        int Value { get; set; }
    }

    public class IntParameter : Parameter<int>, IIntParameter
    {
        public int MinValue { get; set; } = int.MinValue;
        public int MaxValue { get; set; } = int.MaxValue;

        public override int Value
        {
            get { return base.Value; }
            set { base.Value = Math.Min(Math.Max(value, MinValue), MaxValue); }
        }
    }

    public interface IDoubleParameter : IParameter
    {
        double Value { get; set; }
        double DefaultValue { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        bool NanAllowed { get; set; }
    }

    public class DoubleParameter : Parameter<double>, IDoubleParameter
    {
        public double MinValue { get; set; } = double.NegativeInfinity;
        public double MaxValue { get; set; } = double.PositiveInfinity;
        public bool NanAllowed { get; set; }

        public override double Value
        {
            get { return base.Value; }
            set
            {
                if (double.IsNaN(value))
                {
                    if (!NanAllowed) throw new ArgumentOutOfRangeException(Key, "NaN is not allowed");
                    base.Value = value;
                    return;
                }
                base.Value = Math.Min(Math.Max(value, MinValue), MaxValue);
            }
        }
    }

    public interface ITimeParameter : IDoubleParameter
    {
        Accuracy Accuracy { get; set; }
        bool AllowReentrantCalls { get; set; }
        bool CustomerVisible { get; set; }
        string DisabledErrorMessage { get; set; }
        string DisplayName { get; set; }
        double? DynamicMax { get; set; }
        double? DynamicMin { get; set; }
        object EntryQuantizer { get; set; }
        string FormatString { get; set; }
    }

    public class TimeParameter : DoubleParameter, ITimeParameter
    {
        public Accuracy Accuracy { get; set; }
        public bool AllowReentrantCalls { get; set; }
        public bool CustomerVisible { get; set; }
        public string DisabledErrorMessage { get; set; }
        public double? DynamicMax { get; set; }
        public double? DynamicMin { get; set; }
        public object EntryQuantizer { get; set; }
        public string FormatString { get; set; }
    }

    public interface IEnumParameter : IParameter
    {
        object Value { get; set; }
        EnumMemberCollection Members { get; }
        Type EnumType { get; }
    }

    public class EnumParameter : Parameter<object>, IEnumParameter
    {
        public EnumParameter(Type enumType, object defaultValue)
        {
            EnumType = enumType;
            DefaultValue = defaultValue;
            Value = defaultValue;
        }

        public Type EnumType { get; }
        public EnumMemberCollection Members { get; } = new EnumMemberCollection();
    }

    public class EnumMemberCollection
    {
        private readonly Dictionary<object, EnumMember> _members = new Dictionary<object, EnumMember>();

        public EnumMember this[object enumValue]
        {
            get
            {
                EnumMember member;
                if (!_members.TryGetValue(enumValue, out member))
                    _members[enumValue] = member = new EnumMember();
                return member;
            }
        }
    }

    public class EnumMember
    {
        public bool Enabled { get; set; } = true;
    }

    public interface IArrayParameter : IParameter
    {
        object[] Value { get; set; }
    }

    public class ArrayParameter : Parameter<object[]>, IArrayParameter
    {
        public ArrayParameter()
        {
            DefaultValue = new object[0];
            Value = DefaultValue;
        }
    }

    public static class AccuracyFactory
    {
        public static Accuracy Fixed(int digits) { return new Accuracy(digits); }
    }

    /// <summary>The number of digits a value is shown with.</summary>
    public class Accuracy
    {
        public Accuracy(int digits) { Digits = digits; }
        public int Digits { get; }
    }
}
