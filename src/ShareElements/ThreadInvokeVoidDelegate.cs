namespace torneTec.Veos.Components.AutomationFacade.ShareElements
{
    /// <summary>
    /// Delegate to invoke the value of a passed void method.
    /// </summary>
    /// <param name="arguments">Values of method.</param>
    public delegate void ThreadInvokeVoidDelegate(object[] arguments);
}
