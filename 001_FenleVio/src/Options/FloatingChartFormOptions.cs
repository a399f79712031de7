/*
 * Holds the saved layout for two groups of floating graph forms, Floating1 and Floating2: their
 * sizes, the chart type, and one FloatingGraphFormOptions entry per form in each group's list.
 * SetObject merges another instance into this one by matching list entries by index, hiding
 * surplus local forms, and adding and opening extra ones. FormOptions hands out entries by index
 * and grows the list as needed. GetActiveForms reports the indices of entries that are not hidden.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using FenleVio.Forms.Floating_Controls;
using FenleVio.Graphs;

namespace FenleVio.Options {
	public class FloatingChartFormOptions : ObjectOptions<FloatingChartFormOptions> {
		public enum FloatingChartTypeEnum {
			Current_Selection,
			Multi_Selection,
			Multi_Selection_Ladder
		}//enum

		/// <summary>
		/// Height sets FloatingMaxHeight for the formOptions1 entries and Height2 for the
		/// formOptions2 entries. Width and Width2 are only copied.
		/// </summary>
		public EnhancedType<int> Height = new EnhancedType<int>(200);
		public EnhancedType<int> Width = new EnhancedType<int>(200);
		public EnhancedType<int> Height2 = new EnhancedType<int>(200);
		public EnhancedType<int> Width2 = new EnhancedType<int>(200);
		public EnhancedType<FloatingChartTypeEnum> FloatingChartType = new EnhancedType<FloatingChartTypeEnum>(FloatingChartTypeEnum.Current_Selection);
		/// <summary>
		/// An entry's position in each list is the form's index, as passed to OpenFloatingGraphForm
		/// and FormOptions.
		/// </summary>
		public List<FloatingGraphForm.FloatingGraphFormOptions> formOptions1 = new List<FloatingGraphForm.FloatingGraphFormOptions>();
		public List<FloatingGraphForm.FloatingGraphFormOptions> formOptions2 = new List<FloatingGraphForm.FloatingGraphFormOptions>();
		
		/// <summary>
		/// Example: with 3 local entries and 1 incoming, entry 0 takes the incoming values and
		/// entries 1 and 2 are hidden. With 1 local and 3 incoming, entry 0 is updated, and
		/// incoming entries 1 and 2 are appended and their forms opened, visible unless they are
		/// marked hidden.
		/// </summary>
		protected override void SetObject(object obj) {
			FloatingChartFormOptions fcfOptions = obj as FloatingChartFormOptions;
			Height.Value = fcfOptions.Height.Value;
			Width.Value = fcfOptions.Width.Value;
			Height2.Value = fcfOptions.Height2.Value;
			Width2.Value = fcfOptions.Width2.Value;
			FloatingChartType.Value = fcfOptions.FloatingChartType.Value;
			for(int i = 0; (i < formOptions1.Count) && (i < fcfOptions.formOptions1.Count); ++i)
				formOptions1[i].SetItem(fcfOptions.formOptions1[i] as FloatingGraphForm.FloatingGraphFormOptions);
			if(formOptions1.Count > fcfOptions.formOptions1.Count)
				for(int i = fcfOptions.formOptions1.Count; i < formOptions1.Count; ++i)
					formOptions1[i].HideMe.Value = true;
			if(formOptions1.Count < fcfOptions.formOptions1.Count)
				for(int i = formOptions1.Count; i < fcfOptions.formOptions1.Count; ++i) {
					formOptions1.Add(fcfOptions.formOptions1[i]);
					// The appended entry is opened right away as form i of the Floating1 group.
					FloatingGraphForm.OpenFloatingGraphForm(i, !fcfOptions.formOptions1[i].HideMe.Value, MultiGraphSplitContainer.ChartTypeEnum.Floating1);
				}//for
			// Max height follows every local entry, including the newly adopted ones.
			foreach(FloatingGraphForm.FloatingGraphFormOptions fgfo in formOptions1)
				fgfo.FloatingMaxHeight = Height.Value;

			// The second group is reconciled the same way, with Height2 as its cap.
			for(int i = 0; (i < formOptions2.Count) && (i < fcfOptions.formOptions2.Count); ++i)
				formOptions2[i].SetItem(fcfOptions.formOptions2[i] as FloatingGraphForm.FloatingGraphFormOptions);
			if(formOptions2.Count > fcfOptions.formOptions2.Count)
				for(int i = fcfOptions.formOptions2.Count; i < formOptions2.Count; ++i)
					formOptions2[i].HideMe.Value = true;
			if(formOptions2.Count < fcfOptions.formOptions2.Count)
				for(int i = formOptions2.Count; i < fcfOptions.formOptions2.Count; ++i) {
					formOptions2.Add(fcfOptions.formOptions2[i]);
					FloatingGraphForm.OpenFloatingGraphForm(i, !fcfOptions.formOptions2[i].HideMe.Value, MultiGraphSplitContainer.ChartTypeEnum.Floating2);
				}//for
			foreach(FloatingGraphForm.FloatingGraphFormOptions fgfo in formOptions2)
				fgfo.FloatingMaxHeight = Height2.Value;
		}//func

                        protected override FloatingChartFormOptions NewObjectOptions() {
			return new FloatingChartFormOptions();
		}//func

		/// <summary>
		/// Any ChartType other than Floating1 selects the second list. Asking for index 4 on a list
		/// of 2 appends entries 2, 3 and 4, each capped at the group's height, then returns entry
		/// 4. A negative index skips the loop and throws from the list indexer.
		/// </summary>
		public FloatingGraphForm.FloatingGraphFormOptions FormOptions(int index, MultiGraphSplitContainer.ChartTypeEnum ChartType) {
			if(ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1) {
				while(index >= formOptions1.Count) {
					FloatingGraphForm.FloatingGraphFormOptions fgfo = new FloatingGraphForm.FloatingGraphFormOptions();
					fgfo.FloatingMaxHeight = Height.Value;
					formOptions1.Add(fgfo);
				}//while
				return formOptions1[index];
			}//if
			while(index >= formOptions2.Count) {
				FloatingGraphForm.FloatingGraphFormOptions fgfo = new FloatingGraphForm.FloatingGraphFormOptions();
				fgfo.FloatingMaxHeight = Height2.Value;
				formOptions2.Add(fgfo);
			}//while
			return formOptions2[index];
		}//func

		/// <summary>
		/// Unlike FormOptions, this checks only Floating1 and Floating2, so any other value yields
		/// an empty list. Indices come out in list order.
		/// </summary>
		public List<int> GetActiveForms(MultiGraphSplitContainer.ChartTypeEnum ChartType) {
			List<int> lst = new List<int>();
			if(ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1) {
				foreach(FloatingGraphForm.FloatingGraphFormOptions fgfo in formOptions1)
					if(fgfo.HideMe == false)
						lst.Add(formOptions1.IndexOf(fgfo));
			}//if
			if(ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2) {
				foreach(FloatingGraphForm.FloatingGraphFormOptions fgfo in formOptions2)
					if(fgfo.HideMe == false)
						lst.Add(formOptions2.IndexOf(fgfo));
			}//if
			return lst;
		}//func

	}//class
}//namespace
