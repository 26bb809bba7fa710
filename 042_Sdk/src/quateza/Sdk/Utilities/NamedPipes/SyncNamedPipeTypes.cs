using System;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Utilities.NamedPipes
{
   /// <summary>
   /// Settings shared by both ends of a SyncNamedPipe.
   /// </summary>
   public static class SyncNamedPipeConfig
   {
      public const string PipePrefix = @"\\.\pipe\";
   }

   public enum NamedPipeAccess : uint
   {
      GENERIC_READ = 0x80000000,
      GENERIC_WRITE = 0x40000000
   }

   public enum NamedPipeDirection : uint
   {
      PIPE_ACCESS_DUPLEX = 0x00000003
   }

   public enum NamedPipeType : uint
   {
      PIPE_TYPE_MESSAGE = 0x00000004
   }

   public enum ReadMode : uint
   {
      PIPE_READMODE_BYTE = 0x00000000
   }

   public enum CreationDisposition : uint
   {
      OPEN_EXISTING = 3
   }

   public class NamedPipeMissingException : ApplicationException
   {
      public NamedPipeMissingException( string pipeName ) : base( "No such Named Pipe: " + pipeName )
      {
      }
   }

   public class NamedPipeBusyException : ApplicationException
   {
      public NamedPipeBusyException() : base( "Other Named Pipe is still connected." )
      {
      }
   }

   public class NamedPipeConnectionLostException : ApplicationException
   {
      public NamedPipeConnectionLostException( string message ) : base( message )
      {
      }
   }
}
