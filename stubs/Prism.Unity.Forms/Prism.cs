// Stand-in for the Prism.Unity.Forms package (not served here): the application base, the Unity
// container with its DependencyService fall-back, page navigation and view model autowiring,
// with only the members FlightsTracker calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Navigation;
using Unity;
using Unity.Builder;
using Unity.Extension;
using Unity.Resolution;
using Unity.Strategies;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        public IUnityContainer Container { get; }

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new UnityContainer();
            Container.AddExtension(new DependencyServiceFallback());
            initializer?.RegisterTypes(Container);
            RegisterTypes();
            OnInitialized();
        }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();
    }

    /// <summary>
    /// Resolves an interface that nobody registered through Xamarin.Forms' DependencyService,
    /// which is where the platform head registers its services.
    /// </summary>
    public class DependencyServiceFallback : UnityContainerExtension
    {
        protected override void Initialize()
        {
            Context.Strategies.Add(new FallbackStrategy(), UnityBuildStage.PreCreation);
        }

        class FallbackStrategy : BuilderStrategy
        {
            static readonly MethodInfo Get = typeof(DependencyService).GetMethods()
                .First(m => m.Name == nameof(DependencyService.Get) && m.GetParameters().Length == 1);

            public override void PreBuildUp(ref BuilderContext context)
            {
                if (context.Existing == null && context.Type.IsInterface)
                {
                    var service = Get.MakeGenericMethod(context.Type).Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance });
                    if (service != null)
                    {
                        context.Existing = service;
                        context.BuildComplete = true;
                    }
                }
            }
        }
    }

    public static class UnityExtensions
    {
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container, string name)
        {
            return container.RegisterType(typeof(object), typeof(TView), name);
        }
    }
}

namespace Prism.Unity.Navigation
{
    /// <summary>
    /// Navigates from the page it is bound to; pages are resolved by the key they were
    /// registered under, and pushed on the application's main navigation stack.
    /// </summary>
    public class UnityPageNavigationService : INavigationService
    {
        readonly IUnityContainer _container;

        public UnityPageNavigationService(IUnityContainer container)
        {
            _container = container;
        }

        public Page Page { get; set; }

        static INavigation Navigation => Application.Current.MainPage.Navigation;

        /// <summary>
        /// Takes name as a single key registered with RegisterTypeForNavigation and resolves that
        /// page. Prism instead reads it as a navigation URI that may hold several segments and
        /// query parameters.
        /// </summary>
        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var page = (Page)_container.Resolve<object>(name);
            (page.BindingContext as INavigatingAware)?.OnNavigatingTo(parameters);
            // A null useModalNavigation is treated as false here, so the push is non-modal. Prism
            // instead decides by whether the current page sits inside a NavigationPage.
            if (useModalNavigation == true)
            {
                await Navigation.PushModalAsync(page, animated);
            }
            else
            {
                await Navigation.PushAsync(page, animated);
            }
            (Page?.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
            (page.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        public async Task<bool> GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var navigation = Navigation;
            if (navigation.ModalStack.Contains(Page))
            {
                await navigation.PopModalAsync(animated);
            }
            else if (navigation.NavigationStack.Contains(Page) && navigation.NavigationStack.Count > 1)
            {
                await navigation.PopAsync(animated);
            }
            else
            {
                return false;
            }
            var previous = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault();
            if (previous is TabbedPage tabs)
            {
                previous = tabs.CurrentPage;
            }
            (Page.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
            (previous?.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
            return true;
        }
    }
}

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<bool> GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }

    public class NavigationParameters : Dictionary<string, object>
    {
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }
}

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        /// <summary>
        /// Sets the view model named after the view (FooView gets FooViewModel, and .Views. becomes
        /// .ViewModels.), built by the application's container with a navigation service bound to
        /// the view as its navigationService argument.
        /// </summary>
        public static void SetAutowireViewModel(BindableObject view, bool autowire)
        {
            if (!autowire || !(Application.Current is Prism.Unity.PrismApplication app))
            {
                return;
            }
            var viewType = view.GetType();
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelType = viewType.Assembly.GetType(name);
            if (viewModelType == null)
            {
                return;
            }
            var navigationService = new Prism.Unity.Navigation.UnityPageNavigationService(app.Container) { Page = view as Page };
            view.BindingContext = app.Container.Resolve(viewModelType, new ParameterOverride("navigationService", navigationService));
        }
    }
}
