/*
 * Keeps parameter values in an in-memory dictionary keyed by each parameter's UniqueName, so it
 * can serve as a parameter reader and writer. Single-parameter Read and the two-argument Write
 * share that dictionary, and both copy the value onto the Parameter object. The other batch and
 * default reads and writes throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.CurrentControllerTuning
{
    /// <summary>
    /// Dummy Consumer
    /// </summary>
    class DummyConsumer : IParameterReader, IParameterWriter, IDisposable
    {
        /// <summary>
        /// Entries appear only through Write(parameter, value) or through a Read that falls back to
        /// a non-null DefaultValue.
        /// </summary>
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public int ArrayReadSize
        {
            get;
            set;
        }

        /// <summary>
        /// A stored value wins over the default. For example, the first Read with default 5 stores
        /// 5, and a later Write of 7 makes every later Read return 7. With no entry and a null
        /// default, it returns false and leaves parameter.Value unchanged.
        /// </summary>
        public bool Read(Parameter parameter)
        {
            if (values.ContainsKey(parameter.UniqueName))
            {
                parameter.Value = values[parameter.UniqueName];
                return true;
            }
            else if (parameter.DefaultValue != null)
            {
                values[parameter.UniqueName] = parameter.DefaultValue;
                parameter.Value = parameter.DefaultValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the single-parameter Read works. This overload and the enumerable one throw.
        /// </summary>
        public bool Read(params Parameter[] parameters)
        {
            throw new NotSupportedException();
        }

        public bool Read(IEnumerable<Parameter> parameters)
        {
            throw new NotSupportedException();
        }

        public bool Write(Parameter parameter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always returns true and overwrites any earlier entry, including a seeded default. A
        /// stored null still counts as present, so a later Read returns null rather than the
        /// default.
        /// </summary>
        public bool Write(Parameter parameter, object value)
        {
            values[parameter.UniqueName] = value;
            parameter.Value = value;
            return true;
        }

        public bool TryWrite(IEnumerable<Parameter> parameters)
        {
            throw new NotSupportedException();
        }

        public bool TryWrite(Parameter[] parameters, object[] values)
        {
            throw new NotSupportedException();
        }

        public bool WriteAll(IEnumerable<Parameter> parameters)
        {
            throw new NotSupportedException();
        }

        public bool WriteAll(Parameter[] parameters, object[] values)
        {
            throw new NotSupportedException();
        }

        public bool WriteDefault(IEnumerable<Parameter> parameters)
        {
            throw new NotSupportedException();
        }

        #region IDisposable

        /// <summary>
        /// 检测冗余的调用
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// 实现IDisposable.
        /// 不要修改这段代码.请将清理代码放入Dispose(bool disposing)
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops. No resources are released on
            // either branch.
            if (!disposed)
            {
                if (disposing)
                {
                }

                disposed = true;
            }
        }

        #endregion
    }
}
