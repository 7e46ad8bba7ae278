namespace vspainter.Properties
{
	internal class Resources
	{
		static System.Resources.ResourceManager resourceMan;
		static System.Globalization.CultureInfo	resourceCulture;

		internal Resources()
		{ 
			
		}
		
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("vspainter.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		internal static System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}
	}
}
