/*
 * Wraps a KursClass for data binding by keeping the given instance and a deep copy made through a
 * JSON round trip. Changes reported through PropertyChanged fire only when a value really differs.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;

namespace DemoProject.ViewModels
{
	public class KursViewModelClass : INotifyPropertyChanged
	{
		private KursClass mOriginal;
		private KursClass mClone;

		public T Clone<T>(T oObject)
		{
			if (oObject == null)
			{
				return default;
			}
			// Replace makes the deserializer build new collections instead of adding to ones the
			// constructor already filled, so lists in the copy are not doubled.
			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(oObject), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}

		public KursViewModelClass(KursClass oKurs)
		{
			mOriginal = oKurs;
			mClone = this.Clone(mOriginal);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged([CallerMemberName]string sProperty = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(sProperty));
		}

		private bool ChangePropertyValue<T>(ref T oField, T value, [CallerMemberName]string sProperty = "")
		{
			// Object.Equals copes with null on either side, so setting an equal value returns
			// false and raises no event.
			if (!Object.Equals(oField, value))
			{
				oField = value;
				RaisePropertyChanged(sProperty);
				return true;
			}
			return false;
		}
	}
}
