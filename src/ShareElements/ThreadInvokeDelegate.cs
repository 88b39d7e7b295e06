namespace torneTec.Veos.Components.AutomationFacade.ShareElements
{
    /// <summary>
    /// Delegate to invoke the value of a passed method.
    /// </summary>
    /// <param name="arguments">Values of method.</param>
    /// <returns>Return value of the method.</returns>
    public delegate object ThreadInvokeDelegate(object[] arguments);
}
