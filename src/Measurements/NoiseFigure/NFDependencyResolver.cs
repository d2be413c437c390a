using System;
using System.Collections.Generic;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// Keeps the measurement's dependent parameters consistent: each dependency info is adjusted
    /// when a parameter it depends on changes, or queued while resolution is deferred.
    /// </summary>
    public class NFDependencyResolver
    {
        private readonly NoiseFigureMeasurement m_Meas;
        private readonly Dictionary<Type, DependencyInfo> m_Infos = new Dictionary<Type, DependencyInfo>();
        private readonly List<DependencyInfo> m_Queue = new List<DependencyInfo>();

        public NFDependencyResolver(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
            Register(new LOModeDepInfo(meas), "DUTType", "SysDownConv");
            Register(new FrequencyContextDepInfo(meas), "DUTType", "SysDownConv");
            Register(new DownconvSideBandDepInfo(meas), "DUTType");
            Register(new UpconvSideBandDepInfo(meas), "DUTType");
            Register(new SysDownconvSideBandDepInfo(meas), "SysDownConv");
            Register(new LossCompBeforeFixedValueDepInfo(meas), "LossCompBefore");
            Register(new LossCompAfterFixedValueDepInfo(meas), "LossCompAfter");
            Register(new ENRUncertaintyDepInfo(meas), NameStrings.EnableNewUncertCalc);
            Register(new NoiseSourceMatchDepInfo(meas), NameStrings.EnableNewUncertCalc);
            // The rules hold from the start, not only after the first change.
            foreach (DependencyInfo info in m_Infos.Values)
                info.Adjust();
        }

        public bool IsDeferResolve { get; private set; }

        public DependencyInfo GetDependencyInfo(Type t)
        {
            return m_Infos[t];
        }

        /// <summary>Holds adjustments back until Resolve.</summary>
        public void DeferResolve()
        {
            IsDeferResolve = true;
        }

        /// <summary>Ends the deferral and adjusts each queued info once.</summary>
        public void Resolve()
        {
            IsDeferResolve = false;
            DependencyInfo[] queued = m_Queue.ToArray();
            m_Queue.Clear();
            foreach (DependencyInfo info in queued)
                info.Adjust();
        }

        private void Register(DependencyInfo info, params string[] keys)
        {
            m_Infos[info.GetType()] = info;
            foreach (string key in keys)
                ((IParameter)m_Meas.DataDictionary[key]).ValueChanged += (s, e) => OnChanged(info);
        }

        private void OnChanged(DependencyInfo info)
        {
            if (!IsDeferResolve)
                info.Adjust();
            else if (!m_Queue.Contains(info))
                m_Queue.Add(info);
        }
    }

    public abstract class DependencyInfo
    {
        protected readonly NoiseFigureMeasurement m_Meas;

        protected DependencyInfo(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
        }

        public abstract void Adjust();

        protected T Param<T>(string key) where T : class
        {
            return (T)m_Meas.DataDictionary[key];
        }

        protected NoiseFigureEnums.DUTType DutType
        {
            get { return (NoiseFigureEnums.DUTType)Param<IEnumParameter>("DUTType").Value; }
        }

        /// <summary>The DUT converts frequency, or the system downconverter does.</summary>
        protected bool Converting
        {
            get { return DutType != NoiseFigureEnums.DUTType.Amplifier || Param<IBooleanParameter>("SysDownConv").Value; }
        }
    }

    public class LOModeDepInfo : DependencyInfo
    {
        public LOModeDepInfo(NoiseFigureMeasurement meas) : base(meas) { }

        // The LO mode applies only when something converts frequency.
        public override void Adjust()
        {
            Param<IParameter>("LOFreqMode").Enabled = Converting;
        }
    }

    public class FrequencyContextDepInfo : DependencyInfo
    {
        public FrequencyContextDepInfo(NoiseFigureMeasurement meas) : base(meas) { }

        // While something converts frequency only the NoiseFigure context is offered (and selected).
        public override void Adjust()
        {
            IEnumParameter context = Param<IEnumParameter>("Context");
            bool converting = Converting;
            if (converting)
                context.Value = FrequencyContext.NoiseFigure;
            context.Members[FrequencyContext.Spectrum].Enabled = !converting;
            context.Members[FrequencyContext.Pulse].Enabled = !converting;
        }
    }

    public class DownconvSideBandDepInfo : DependencyInfo
    {
        public DownconvSideBandDepInfo(NoiseFigureMeasurement meas) : base(meas) { }

        public override void Adjust()
        {
            Param<IParameter>("DownconvSideband").Enabled = DutType == NoiseFigureEnums.DUTType.Downconverter;
        }
    }

    public class UpconvSideBandDepInfo : DependencyInfo
    {
        public UpconvSideBandDepInfo(NoiseFigureMeasurement meas) : base(meas) { }

        public override void Adjust()
        {
            Param<IParameter>("UpConvSideband").Enabled = DutType == NoiseFigureEnums.DUTType.Upconverter;
        }
    }

    public class SysDownconvSideBandDepInfo : DependencyInfo
    {
        public SysDownconvSideBandDepInfo(NoiseFigureMeasurement meas) : base(meas) { }

        public override void Adjust()
        {
            Param<IParameter>("SystDownConvSideband").Enabled = Param<IBooleanParameter>("SysDownConv").Value;
        }
    }

    /// <summary>A fixed loss value is kept within its parameter's range (checked when its loss mode changes):
    /// writing the value back lets the parameter apply its own limits.</summary>
    public abstract class FixedLossDepInfo : DependencyInfo
    {
        private readonly string m_Key;

        protected FixedLossDepInfo(NoiseFigureMeasurement meas, string key) : base(meas)
        {
            m_Key = key;
        }

        public override void Adjust()
        {
            IDoubleParameter loss = Param<IDoubleParameter>(m_Key);
            loss.Value = loss.Value;
        }
    }

    public class LossCompBeforeFixedValueDepInfo : FixedLossDepInfo
    {
        public LossCompBeforeFixedValueDepInfo(NoiseFigureMeasurement meas) : base(meas, NameStrings.LossBeforeDUTFixedValue) { }
    }

    public class LossCompAfterFixedValueDepInfo : FixedLossDepInfo
    {
        public LossCompAfterFixedValueDepInfo(NoiseFigureMeasurement meas) : base(meas, NameStrings.LossAfterDUTFixedValue) { }
    }

    /// <summary>Under the ICL method (new uncertainty calculation off) the value takes its fixed default.</summary>
    public abstract class IclFixedValueDepInfo : DependencyInfo
    {
        private readonly string m_Key;

        protected IclFixedValueDepInfo(NoiseFigureMeasurement meas, string key) : base(meas)
        {
            m_Key = key;
        }

        public override void Adjust()
        {
            if (!Param<IBooleanParameter>(NameStrings.EnableNewUncertCalc).Value)
                Param<IParameter>(m_Key).SetToDefault();
        }
    }

    // ICL method: the ENR uncertainty is the fixed default.
    public class ENRUncertaintyDepInfo : IclFixedValueDepInfo
    {
        public ENRUncertaintyDepInfo(NoiseFigureMeasurement meas) : base(meas, "ENRUncertainty") { }
    }

    // ICL method: the noise source match is the fixed default.
    public class NoiseSourceMatchDepInfo : IclFixedValueDepInfo
    {
        public NoiseSourceMatchDepInfo(NoiseFigureMeasurement meas) : base(meas, "NoiseSourceMatch") { }
    }
}
