/*
 * Shows an award row whose string properties read and write the Text of labels declared in its
 * XAML, so the labels themselves hold the values. Only the title has a bindable property; a bound
 * change runs a static callback that copies the new value into AwardTitle, which sets the title
 * label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AwardsRow : ContentView {
		public string AwardTitle {
			get {
				return Titel.Text;
			}
			set {
				Titel.Text = value;
			}
		}
		/// <summary>
		/// Default is an empty string and binding is TwoWay; the callback below runs when the bound
		/// value changes.
		/// </summary>
		public static readonly BindableProperty AwardTitleProperty = BindableProperty.Create(propertyName: nameof(AwardTitle),
			 returnType: typeof(string),
			 declaringType: typeof(AwardsRow),
			 defaultValue: "",
			 defaultBindingMode: BindingMode.TwoWay,
			 propertyChanged: AwardTitlePropertyChanged);
		public string AwardDescription {
			get {
				return Description.Text;
			}
			set {
				Description.Text = value;
			}
		}
		/// <summary>
		/// Award1Text to Award6Text each map to one label, AB01L to AB06L.
		/// </summary>
		public string Award1Text {
			get {
				return AB01L.Text;
			}
			set {
				AB01L.Text = value;
			}
		}
		public string Award2Text {
			get {
				return AB02L.Text;
			}
			set {
				AB02L.Text = value;
			}
		}
		public string Award3Text {
			get {
				return AB03L.Text;
			}
			set {
				AB03L.Text = value;
			}
		}
		public string Award4Text {
			get {
				return AB04L.Text;
			}
			set {
				AB04L.Text = value;
			}
		}
		public string Award5Text {
			get {
				return AB05L.Text;
			}
			set {
				AB05L.Text = value;
			}
		}
		public string Award6Text {
			get {
				return AB06L.Text;
			}
			set {
				AB06L.Text = value;
			}
		}
		/// <summary>
		/// The cast assumes the property is only attached to AwardsRow instances.
		/// </summary>
		static void AwardTitlePropertyChanged(BindableObject bindable,object oldValue,object newValue) {
			var control = (AwardsRow)bindable;
			control.AwardTitle = (string)newValue;
		}
		public AwardsRow() {
			// Creates the named labels that every property accessor above uses.
			InitializeComponent();
		}
	}
}
