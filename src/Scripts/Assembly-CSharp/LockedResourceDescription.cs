/*
 * Pairs a resource with a double amount, both set by the constructor.
 */
using System.Runtime.CompilerServices;

public class LockedResourceDescription
{
	public ResourceInfo resource;

	public double amount;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public LockedResourceDescription(ResourceInfo resource, double amount)
	{
		this.resource = resource;
		this.amount = amount;
	}
}
