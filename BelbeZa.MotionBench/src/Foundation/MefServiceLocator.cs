using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using CommonServiceLocator;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// The program's service locator: one MEF container over the given catalogues. Disposing it
    /// disposes the container and the parts it made.
    /// </summary>
    internal class MefServiceLocator : ServiceLocatorImplBase, IDisposable
    {
        private readonly CompositionContainer container;

        public MefServiceLocator(IEnumerable<ComposablePartCatalog> catalogues)
        {
            this.container = new CompositionContainer(new AggregateCatalog(catalogues));
        }

        public CompositionContainer Container
        {
            get { return this.container; }
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            // A missing or an ambiguous export throws here; the base class hands it on as an
            // ActivationException.
            return this.container.GetExports(serviceType, null, key).Single().Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return this.container.GetExports(serviceType, null, null).Select(x => x.Value);
        }

        public void Dispose()
        {
            this.container.Dispose();
        }
    }
}
