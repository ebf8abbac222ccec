/*
 * Feed tab view; its Setup is empty, so opening it loads nothing.
 */
using MarkUX.Views;
using Jalberel.Shared.Models.Shared;
using System.Linq.Expressions;

public class SlideInFeedView : CustomView
{
	public override void Setup()
	{
	}
}
