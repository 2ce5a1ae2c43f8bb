/// <summary>A ContainerObject&lt;T&gt; seen without its T: the object it holds.</summary>
public interface IContainerObject
{
	object This { get; }
}
