using Ellavio.Common;

namespace Ellavio.Services.CommandLib
{
	/// <summary>
	/// The dispute sub-actions as the review online proxy tests them: the same numbers as the
	/// ReviewSubAction the review agent sets.
	/// </summary>
	public enum ActionEnum
	{
		VerifyReviewCriteriaDispute = (int)ReviewSubAction.DisputeCriteria,
		VerifyReviewRatingDispute = (int)ReviewSubAction.DisputeRatings
	}
}

// Named in using lines of the service agent; they hold nothing else.
namespace Ellavio.SOA.ServiceAgentSchema
{
	internal static class NamespaceHolder { }
}

namespace Ellavio.SOA.ServiceAgentSchemas
{
	internal static class NamespaceHolder { }
}
