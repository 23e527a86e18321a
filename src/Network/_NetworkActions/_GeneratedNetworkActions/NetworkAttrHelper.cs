/*
 * Links each NetworkActionType member to its action and info classes. NetworkAttr stores the pair,
 * and the helper reads it by reflection from the enum field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

public class NetworkAttr : Attribute
{
	public Type actionType;
	public Type infoType;
	public Type Action
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => actionType;
		[MethodImpl(MethodImplOptions.NoInlining)] set => actionType = value;
	}
	public Type Info
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => infoType;
		[MethodImpl(MethodImplOptions.NoInlining)] set => infoType = value;
	}
}
public static class NetworkAttrHelper
{
	[MethodImpl(MethodImplOptions.NoInlining)] public static Type GetInfoType(this NetworkAction.NetworkActionType t) => GetAttr(t).infoType;
	[MethodImpl(MethodImplOptions.NoInlining)] public static Type GetActionType(this NetworkAction.NetworkActionType t) => GetAttr(t).actionType;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static NetworkAttr GetAttr(NetworkAction.NetworkActionType t)
	{
		MemberInfo memberInfo = ForValue(t);
		// Takes the field's first attribute: a member with none throws, and a different first
		// attribute gives null.
		return memberInfo.GetCustomAttributes(false)[0] as NetworkAttr;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MemberInfo ForValue(NetworkAction.NetworkActionType t)
	{
		// A value that names no member makes GetName return null, and GetField then throws.
		return typeof(NetworkAction.NetworkActionType).GetField(Enum.GetName(typeof(NetworkAction.NetworkActionType), t));
	}
}
